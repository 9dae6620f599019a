/*
 * Keeps the chosen game language as its code in language.txt beside the launcher, and maps that
 * code back to an entry of the fixed Languages list.
 */
using LegacyLauncher.src.util;
using System.Collections.Generic;
using System.IO;

namespace LegacyLauncher.Language
{
    public static class LanguagePersistence
    {
        private static string LanguageFile => FileUtil.GetLauncherDirectory() + "\\language.txt";

        public static List<GameLanguage> Languages = new List<GameLanguage>
        {
            new GameLanguage("English", "en", true),
            new GameLanguage("Deutsch", "de", true),
            new GameLanguage("Français", "fr", false)
        };

        public static GameLanguage LoadLanguage()
        {
            string code = File.Exists(LanguageFile) ? File.ReadAllText(LanguageFile).Trim() : string.Empty;

            // A missing file or an unknown code falls back to index 0, so English must stay first
            // in the list.
            return Languages.Find(x => x.Code == code) ?? Languages[0];
        }

        public static void SaveLanguage(GameLanguage language)
        {
            File.WriteAllText(LanguageFile, language.Code);
        }
    }
}
