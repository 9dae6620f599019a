/*
 * Code-behind for a rendering control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace LegacyLauncher.src.controls.news
{
    public partial class NewsRenderer : UserControl
    {
        public NewsRenderer()
        {
            InitializeComponent();
           
        }
    }
}
