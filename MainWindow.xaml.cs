/*
 * Code-behind of the main window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace LegacyLauncher
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
