/*
 * Derives launcher paths from the location of the executing assembly, with the game kept in its
 * "Game" subfolder.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace LegacyLauncher.src.util
{
    public static class FileUtil
    {
        public static string GetLauncherDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string GetGameDirectory()
        {
            return GetLauncherDirectory() + "\\Game";
        }

        public static string StripFileName(string path)
        {
            // Drops the last backslash segment, e.g. "MMO\a.pak" gives "MMO"; the path must
            // contain a backslash.
            return path.Substring(0, path.LastIndexOf('\\'));
        }

        public static string GetAssemblyFileVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
}
