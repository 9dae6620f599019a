using LegacyLauncher.src.util;
using System.Collections.Generic;
using System.IO;

namespace LegacyLauncher.Language
{
    public static class LanguagePersistence
    {
        private const string languageFile = "language.txt";

        public static List<GameLanguage> Languages = new List<GameLanguage>
        {
            new GameLanguage("English", "en", true),
            new GameLanguage("Deutsch", "de", true),
            new GameLanguage("Français", "fr", false)
        };

        public static GameLanguage LoadLanguage()
        {
            FileInfo file = new FileInfo(FileUtil.GetLauncherDirectory() + "\\" + languageFile);
            string code = file.Exists ? File.ReadAllText(file.FullName).Trim() : string.Empty;

            return Languages.Find(x => x.Code == code) ?? Languages[0];
        }

        public static void SaveLangauge(GameLanguage language)
        {
            File.WriteAllText(FileUtil.GetLauncherDirectory() + "\\" + languageFile, language.Code);
        }
    }
}
