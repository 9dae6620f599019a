using System.Windows;

namespace LegacyLauncher
{
    public partial class App : Application
    {
    }
}
