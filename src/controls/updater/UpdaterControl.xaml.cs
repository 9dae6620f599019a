/*
 * Shows the updater's texts and progress, and starts the update on a background thread when the
 * control is created outside the designer. The play button is enabled once Update returns and
 * launches the game with the saved language.
 */
using LegacyLauncher.Language;
using LegacyLauncher.src.util;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace LegacyLauncher.src.controls.updater
{
    public partial class UpdaterControl : UserControl
    {
        public UpdaterControl()
        {
            InitializeComponent();

            // The static events fire on the update thread, so each handler marshals onto the UI
            // thread through Dispatcher.Invoke.
            Updater.StateTextChanged += text => Dispatcher.Invoke(() => stateTextBlock.Text = text);
            Updater.ProgressBarTextChanged += text => Dispatcher.Invoke(() => progressTextBlock.Text = text);
            Updater.ConditionsChanged += (minimum, maximum, value) => Dispatcher.Invoke(() =>
            {
                progressBar.Minimum = minimum;
                progressBar.Maximum = maximum;
                progressBar.Value = value;
            });

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                new Thread(() =>
                {
                    Updater.Update(ConfigurationManager.AppSettings["UpdateServer"]);
                    Dispatcher.Invoke(() => playButton.IsEnabled = true);
                }) { IsBackground = true }.Start();
            }
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes the saved language code, e.g. "-culture=de" for Deutsch.
            Process.Start(FileUtil.GetGameDirectory() + "\\MMO.exe", "-culture=" + LanguagePersistence.LoadLanguage().Code);
        }
    }
}
