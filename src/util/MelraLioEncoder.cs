using System;
using System.Text;

namespace LegacyLauncher.src.util
{
    /// <summary>
    /// The format of the local version file: Base64 of the version's UTF-8 bytes.
    /// </summary>
    public static class MelraLioEncoder
    {
        public static string encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
