/*
 * Holds one selectable language: display name, culture code and enabled flag, all set once by the
 * constructor; ToString gives the name for display.
 */
namespace LegacyLauncher.Language
{
    public class GameLanguage
    {
        public string Name { get; private set; }
        public string Code { get; private set; }
        public bool IsEnabled { get; private set; }

        public GameLanguage(string name, string code, bool isEnabled)
        {
            Name = name;
            Code = code;
            IsEnabled = isEnabled;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
