/*
 * Fills a combo box with the language list from LanguagePersistence and selects the saved language
 * at runtime. A newly chosen language is saved only if it is enabled. Choosing a disabled language
 * puts the previous selection back.
 */
using LegacyLauncher.Language;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LegacyLauncher.src.controls.language
{
    public partial class LanguageControl : UserControl
    {
        public LanguageControl()
        {
            InitializeComponent();
            this.DataContext = this;

            ComboBoxLanguages.ItemsSource = LanguagePersistence.Languages;

            // The stored language is only loaded outside the designer. Setting SelectedItem raises
            // SelectionChanged, so the loaded language also passes through the handler below.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                ComboBoxLanguages.SelectedItem = LanguagePersistence.LoadLanguage();
            }
        }

        private void ComboBoxLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems != null)
            {
                GameLanguage language = e.AddedItems[0] as GameLanguage;

                if (language.IsEnabled)
                {
                    LanguagePersistence.SaveLanguage(language);
                    return;
                }

                if (e.RemovedItems.Count > 0)
                {
                    // Putting the old item back raises this handler again with that item added, so
                    // it is saved again if it is enabled.
                    ComboBoxLanguages.SelectedItem = e.RemovedItems[0];
                }
            }
        }
    }
}
