using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Windows.Controls;

namespace LegacyLauncher.src.controls.updater
{
    public partial class UpdaterControl : UserControl
    {
        public UpdaterControl()
        {
            InitializeComponent();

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
                new Thread(() => Updater.Update(ConfigurationManager.AppSettings["UpdateServer"])) { IsBackground = true }.Start();
            }
        }
    }
}
