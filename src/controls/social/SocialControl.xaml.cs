/*
 * Loads three images through ImageUtil and exposes them as public properties for XAML binding. Its
 * two link buttons hand an external chat or community address to Process.Start when clicked.
 */
using LegacyLauncher.src.util;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LegacyLauncher.src.controls.social
{
    public partial class SocialControl : UserControl
    {
        /// <summary>
        /// This public wrapper is the name XAML binds to. The private property below holds the
        /// image, which is loaded once for each control instance.
        /// </summary>
        public ImageSource FbButton
        {
            get { return FbImage; }
            set { FbImage = value; }
        }

        public ImageSource LoaSplash
        {
            get { return LoaLogo; }
            set { LoaLogo = value; }
        }

        public ImageSource DiscordButton
        {
            get { return DiscLogo; }
            set { DiscLogo = value; }
        }

        private ImageSource FbImage { get; set; } = ImageUtil.FindResource("FB_icon.png");
        private ImageSource LoaLogo { get; set; } = ImageUtil.FindResource("LoaLogo.png");
        private ImageSource DiscLogo { get; set; } = ImageUtil.FindResource("discord_button.png");
        public SocialControl()
        {
            // DataContext is set to the control itself before InitializeComponent, so the image
            // bindings resolve against the public properties above.
            this.DataContext = this;

            InitializeComponent();

            // Click handlers are attached in code here, after InitializeComponent has created the
            // buttons.
            buttonDiscord.Click += (sender, e) =>
            {
                Process.Start("https://chat.example/invite");
            };

            buttonFB.Click += (sender, e) =>
            {
                Process.Start("https://social.example/community");
            };
        }
        private void buttonFB_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void buttonDiscord_Click(object sender, RoutedEventArgs e)
        {

        }

        private void buttonLogo_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
