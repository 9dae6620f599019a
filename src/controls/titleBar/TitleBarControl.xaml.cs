/*
 * Runs the custom title bar. It fills the about text with the assembly file version and closes or
 * minimizes the application from its buttons. The login-server image starts as the disconnected
 * picture. Outside the designer, a background thread pings the host named in the LoginServer app
 * setting and swaps in the connected picture on success. PropertyChanged is raised so the binding
 * shows the new image.
 */
using LegacyLauncher.src.state;
using LegacyLauncher.src.util;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace LegacyLauncher.src.controls.titleBar
{
    public partial class TitleBarControl : UserControl, INotifyPropertyChanged
    {
        public Uri LoginServerImage
        {
            get { return loginServerImage; }
            set
            {
                loginServerImage = value;
                // WPF bindings pick up this notification even when the setter runs on the ping
                // thread.
                OnPropertyChanged("LoginServerImage");
            }
        }

        public string LauncherVersion {get; set;}

        private Uri loginServerImage { get; set;} = ImageUtil.FindResource("connected_false.png").UriSource;

        private string launcherVersion = FileUtil.GetAssemblyFileVersion();

        public TitleBarControl()
        {
            DataContext = this;
            InitializeComponent();

            UpdateAboutTextBlock();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // A background thread keeps a slow or unreachable host from blocking the UI, and
                // it does not keep the process alive on exit.
                new Thread(() =>
                {
                    if (PingHost(ConfigurationManager.AppSettings["LoginServer"]))
                        LoginServerImage = ImageUtil.FindResource("connected_true.png").UriSource;
                }) { IsBackground = true }.Start();
            }
        }
        
        private void UpdateAboutTextBlock()
        {
            this.aboutTextBlock.Text = $"  - About Legacy Launcher -\r\n\r\n" + 
                $"Legacy Launcher launches and updates MelraLio.\r\n\r\n" +
                $"© 2024 - MelraLio\r\n\r\n" +
                $"Version: {FileUtil.GetAssemblyFileVersion()}";
        }
       
        #region Events
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the whole process at once, not just this window.
            Environment.Exit(0);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Returns true only for a Success reply. A PingException, such as one for an unknown host,
        /// gives false, and the Ping is disposed in every case.
        /// </summary>
        private bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = null;

            try
            {
                pinger = new Ping();
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }

            return pingable;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
