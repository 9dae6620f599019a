/*
 * Test base that works in the real launcher folder, so each test starts and ends without a game
 * folder, version file or language file. Parallel test runs are turned off for the whole assembly
 * because all tests share that folder and the static launcher state. MakePatchFolder builds a
 * served patch folder by running a bash script from the stubs tree.
 */
using LegacyLauncher.src.util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LegacyLauncher.Tests
{
    /// <summary>
    /// The launcher folder is the one the launcher is loaded from (FileUtil), emptied around each test; a served folder is made with stubs/patch-server.
    /// </summary>
    public class LauncherFolderTest : IDisposable
    {
        protected static readonly string LauncherDirectory = FileUtil.GetLauncherDirectory();
        protected static readonly string GameDirectory = Path.Combine(LauncherDirectory, "Game");

        public LauncherFolderTest()
        {
            // Clears leftovers of an earlier run before the test starts; xUnit calls Dispose again
            // afterwards.
            Dispose();
        }

        public void Dispose()
        {
            if (Directory.Exists(GameDirectory))
                Directory.Delete(GameDirectory, true);
            File.Delete(Path.Combine(LauncherDirectory, "version.txt"));
            File.Delete(Path.Combine(LauncherDirectory, "language.txt"));
        }

        protected static void WriteFiles(string folder, Dictionary<string, string> files)
        {
            foreach (var file in files)
            {
                string path = Path.Combine(folder, file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file.Value);
            }
        }

        /// <returns>The served folder's address, ending in "/"</returns>
        protected static string MakePatchFolder(string version, Dictionary<string, string> files)
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            WriteFiles(Path.Combine(root, "files"), files);

            string script = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until it reaches a directory that contains
            // stubs.
            while (!Directory.Exists(Path.Combine(script, "stubs")))
                script = Path.GetDirectoryName(script);
            script = Path.Combine(script, "stubs", "patch-server", "make-patch-folder.sh");

            // Arguments are the source files folder, the version and the output folder; a nonzero
            // exit fails the test.
            using (Process process = Process.Start(new ProcessStartInfo("bash", $"\"{script}\" \"{root}/files\" {version} \"{root}/served\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }

            // The trailing slash lets callers append "filelist.xml" or "game/..." directly.
            return new Uri(Path.Combine(root, "served")).AbsoluteUri + "/";
        }
    }
}
