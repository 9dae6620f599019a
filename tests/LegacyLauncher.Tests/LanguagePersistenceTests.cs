/*
 * Checks that English is loaded when there is no language.txt, and that a saved language is loaded
 * back as the very same list entry.
 */
using LegacyLauncher.Language;
using Xunit;

namespace LegacyLauncher.Tests
{
    public class LanguagePersistenceTests : LauncherFolderTest
    {
        [Fact]
        public void LoadsTheSavedLanguageElseEnglish()
        {
            Assert.Equal("en", LanguagePersistence.LoadLanguage().Code);

            GameLanguage deutsch = LanguagePersistence.Languages.Find(x => x.Code == "de");
            LanguagePersistence.SaveLanguage(deutsch);

            Assert.Same(deutsch, LanguagePersistence.LoadLanguage());
        }
    }
}
