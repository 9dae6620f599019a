/*
 * Lists every file under the game folder with its relative path, size and SHA-256 hash. Each file
 * gets a FileNode that hashes it on the thread pool. The constructor then waits for the nodes in
 * discovery order and collects their results into LocalFiles, which stays empty when the folder is
 * absent.
 */
using LegacyLauncher.src.state;
using LegacyLauncher.src.util;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.fileChain
{
    public class FileChain
    {
        public List<HashedFileInfo> LocalFiles = new List<HashedFileInfo>();

        public FileChain()
        {
            StateManager.State = LauncherState.FILE_DISCOVER;

            List<FileNode> nodes = new List<FileNode>();
            DirectoryInfo gameDirectory = new DirectoryInfo(FileUtil.GetGameDirectory());

            if (gameDirectory.Exists)
            {
                foreach (FileInfo file in gameDirectory.GetFiles("*", SearchOption.AllDirectories))
                {
                    nodes.Add(new FileNode(file));
                }
            }

            StateManager.State = LauncherState.FILE_VERIFY;

            foreach (FileNode node in nodes)
            {
                while (node.IsDiscovering)
                {
                    Thread.Sleep(1);
                }

                LocalFiles.Add(node.HashedFileInfo);
            }
        }
    }
}
