/*
 * Hashes one file on the thread pool and exposes the result once IsDiscovering turns false.
 */
using LegacyLauncher.src.util;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.fileChain
{
    public class FileNode
    {
        public HashedFileInfo HashedFileInfo { get; private set; }
        public bool IsDiscovering { get; private set; } = true;

        public FileNode(FileInfo file)
        {
            ThreadPool.QueueUserWorkItem((x) => { Discover(file); });
        }

        private void Discover(FileInfo file)
        {
            // Cuts the game folder and its separator off, e.g. "...\Game\MMO\a.pak" becomes
            // "MMO\a.pak".
            string path = file.FullName.Replace("/", "\\").Substring(FileUtil.GetGameDirectory().Replace("/", "\\").Length + 1);

            using (SHA256 sha256 = SHA256.Create())
            using (FileStream stream = file.OpenRead())
            {
                // BitConverter gives uppercase hex pairs joined by dashes; removing the dashes
                // leaves a 64-character string.
                string hash = BitConverter.ToString(sha256.ComputeHash(stream)).Replace("-", string.Empty);
                HashedFileInfo = new HashedFileInfo(path, file.Length, hash);
            }

            // Cleared last, after HashedFileInfo is set, because FileChain polls this flag before
            // reading the result.
            IsDiscovering = false;
        }

        public override bool Equals(object obj)
        {
            return HashedFileInfo.Equals(obj);
        }
    }
}
