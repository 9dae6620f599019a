/*
 * Reads the remote version from the first line of version.txt under the given address. Reads the
 * local version from an encoded version.txt in the launcher directory. Construction sets the
 * VERSION_CHECK state, and either side falls back to "-1" when it cannot be read.
 * IsVersionMatching compares the two strings, and UpdateLocalVersion writes the encoded remote
 * version and reads it back.
 */
using LegacyLauncher.src.state;
using LegacyLauncher.src.util;
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace LegacyLauncher.src.updater
{
    public class VersionChecker
    {
        private const string localVersionFile = "version.txt";
        private readonly FileInfo VersionFile;
        public string RemoteVersion;
        public string LocalVersion;

        public VersionChecker(string httpAddress)
        {
            StateManager.State = LauncherState.VERSION_CHECK;

            VersionFile = new FileInfo(FileUtil.GetLauncherDirectory() + "\\" + localVersionFile);

            // Both fetches run in the constructor, so RemoteVersion and LocalVersion are set when
            // it returns.
            FetchRemoteVersion(httpAddress);
            FetchLocalVersion();
        }

        private void FetchRemoteVersion(string httpAddress)
        {
            try
            {
                using (WebClient wc = new WebClient())
                using (Stream stream = wc.OpenRead(httpAddress + localVersionFile))
                using (StreamReader sr = new StreamReader(stream))
                {
                    RemoteVersion = sr.ReadLine();
                }
            }
            catch (Exception)
            {
                // The string "-1" stands for a remote version that could not be read.
                RemoteVersion = "-1";
            }
        }

        private void FetchLocalVersion()
        {
            string fileInput = string.Empty;

            if (VersionFile.Exists)
            {
                try
                {
                    using (FileStream fs = VersionFile.OpenRead())
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        // Only the first line is used. An empty file makes ReadLine return null,
                        // and the resulting exception is caught, leaving fileInput empty so
                        // LocalVersion becomes "-1".
                        fileInput = sr.ReadLine().Trim();
                        sr.Close();
                        fs.Close();
                    }
                }
                catch (Exception)
                {

                }
            }

            if (fileInput != string.Empty)
            {
                LocalVersion = MelraLioEncoder.Decode(fileInput);
            }
            else
            {
                LocalVersion = "-1";
            }
        }

        public bool IsVersionMatching()
        {
            return LocalVersion == RemoteVersion;
        }

        public void UpdateLocalVersion()
        {
            // The file is emptied first, so the append below leaves exactly one line holding the
            // encoded remote version.
            File.WriteAllText(VersionFile.FullName, string.Empty);

            try
            {
                using (StreamWriter sw = VersionFile.AppendText())
                {
                    var encodedVersion = MelraLioEncoder.encode(RemoteVersion);                

                    sw.WriteLine(encodedVersion);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                // A write failure ends the process with exit code -1.
                Environment.Exit(-1);
            }
            finally
            {
                // Refresh drops the FileInfo's cached state, so FetchLocalVersion sees the file
                // just written. LocalVersion is therefore read back from disk rather than copied
                // from RemoteVersion.
                Thread.Sleep(100);
                VersionFile.Refresh();
            }

            FetchLocalVersion();
        }    
    }
}
