/*
 * Drives the install step. For each missing file inside the game folder, an existing local copy is
 * kept if it matches; otherwise it is deleted and the file is queued on a FileDownloader. The
 * downloader is then started, and the calling thread blocks, polling every 250 ms to requeue
 * failures and refresh the progress bar. The wait ends once every queued file is installed.
 */
using LegacyLauncher.src.fileChain;
using LegacyLauncher.src.util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.updater.fileUpdater
{
    public class FileUpdater
    {
        private FileDownloader fileDownloader;
        private const string GameFolder = "Game";
        public FileUpdater(string baseHttpPath, List<HashedFileInfo> missingFiles, RemoteFileList remoteFileList)
        {
            CountMissingData(missingFiles);
            fileDownloader = new FileDownloader(baseHttpPath, remoteFileList);

            // The constructor returns only after the download loop in DownloadMissingData has
            // finished.
            DownloadMissingData(missingFiles, baseHttpPath);
        }

        private void DownloadMissingData(List<HashedFileInfo> missingFiles, string baseHttpPath)
        {
            string fileName = FileUtil.GetLauncherDirectory() + "\\" + GameFolder + "\\";

            missingFiles.ForEach(missingFile => {

                if (!IsInGameFolder(missingFile.Path))
                    return;

                FileInfo file = new FileInfo(fileName + missingFile.Path);
                if (file.Exists)
                {
                    // The loop waits while the node reports IsDiscovering, so the comparison below
                    // only runs once discovery has finished.
                    FileNode node = new FileNode(file);

                    while (node.IsDiscovering)
                    {
                        Thread.Sleep(1);
                    }

                    // A matching copy needs no download, and only a leftover .7z archive beside it
                    // is removed.
                    if (node.Equals(missingFile))
                    {
                        // Remove the archive
                        FileInfo archive = new FileInfo(fileName + missingFile.Path.Replace("/", "\\") + ".7z");
                        if (archive.Exists)
                        {
                            archive.Delete();
                        }
                    } else {
                        // A copy that does not match is deleted and its entry is queued for a
                        // fresh download.
                        file.Delete();
                        fileDownloader.SetupMissingFile(missingFile);
                    }
                }
                else
                {
                    fileDownloader.SetupMissingFile(missingFile);
                }
            });

            fileDownloader.Start();

            // Each pass requeues failed files before updating progress, so retries start no more
            // than about 250 ms after a failure.
            while (fileDownloader.IsInstalling())
            {
                Thread.Sleep(250);
                fileDownloader.RetryFailedFiles();
                fileDownloader.UpdateProgressBar();
            }
        }

        /// <summary>
        /// Same containment check as in FileDownloader: paths that resolve outside the Game folder
        /// are skipped here as well.
        /// </summary>
        private static bool IsInGameFolder(string relativePath)
        {
            try
            {
                string baseDir = Path.GetFullPath(FileUtil.GetLauncherDirectory() + "\\" + GameFolder + "\\");
                string fullPath = Path.GetFullPath(baseDir + relativePath.Replace("/", "\\"));
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private long CountMissingData(List<HashedFileInfo> missingFiles)
        {
            long sum = 0;

            foreach (var file in missingFiles)
            {
                sum += file.Size;
            }

            return sum;
        }
    }
}
