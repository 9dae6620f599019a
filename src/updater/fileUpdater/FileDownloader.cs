/*
 * Downloads and unpacks the files queued with SetupMissingFile, fetching each one as a .7z archive
 * under the game folder of the base address. Start totals their sizes and queues one thread-pool
 * job per file. Each job downloads, extracts over the target path, deletes the archive and records
 * the file as installed, or else records it as failed. The caller polls IsInstalling,
 * RetryFailedFiles and UpdateProgressBar while the jobs update the two shared lists under locks.
 */
using LegacyLauncher.src.controls.updater;
using LegacyLauncher.src.util;
using SharpCompress.Archives;
using SharpCompress.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.updater.fileUpdater
{
    public class FileDownloader
    {
        private List<HashedFileInfo> AllMissingFiles = new List<HashedFileInfo>();
        private List<HashedFileInfo> InstalledFiles = new List<HashedFileInfo>();
        /// <summary>
        /// Filled by worker jobs and drained by RetryFailedFiles. Every access takes a lock on the
        /// list itself.
        /// </summary>
        private List<HashedFileInfo> FailedFiles = new List<HashedFileInfo>();
        private long TotalMissingSize = 0;
        private string BaseHttpPath;
        private RemoteFileList RemoteFileList;
        private const string GameFolder = "Game";

        public FileDownloader(string baseHttpPath, RemoteFileList remoteFileList)
        { 
            this.BaseHttpPath = baseHttpPath;
            this.RemoteFileList = remoteFileList;
        }

        /// <summary>
        /// Paths that resolve outside the game folder are silently dropped, so they are neither
        /// downloaded nor counted.
        /// </summary>
        public void SetupMissingFile(HashedFileInfo missingFile)
        {
            if (!IsInGameFolder(missingFile.Path))
                return;

            AllMissingFiles.Add(missingFile);
        }

        /// <summary>
        /// GetFullPath collapses ".." segments before the prefix test. For example, ..\x.dll
        /// resolves beside Game and is rejected. A path that cannot be resolved also gives false.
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

        public void Start()
        {
            // Sizes are summed before any job starts, because UpdateProgressBar divides by this
            // total.
            AllMissingFiles.ForEach(x => TotalMissingSize += x.Size);

            // ForAll only enqueues work items, so Start returns quickly while downloads continue
            // on thread-pool threads.
            AllMissingFiles
                .AsParallel()
                .ForAll(missingFile =>
                {
                    ThreadPool.QueueUserWorkItem((y) => { HandleDownload(missingFile); });
                }
            );
        }

        /// <summary>
        /// Only counts are compared. A file is added to InstalledFiles once, so installing ends
        /// when every queued file has been installed.
        /// </summary>
        public bool IsInstalling()
        {
            if (AllMissingFiles.Count() == InstalledFiles.Count())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requeueing and clearing happen inside one lock. A job that fails meanwhile waits, and
        /// its entry is kept for the next retry.
        /// </summary>
        public void RetryFailedFiles() {
            lock (FailedFiles)
            {
                if (FailedFiles.Count > 0)
                {
                    FailedFiles.ForEach(failedFile =>
                    {
                        ThreadPool.QueueUserWorkItem((y) => { HandleDownload(failedFile); });
                    });

                    FailedFiles.Clear();
                }
            }
        }

        public void UpdateProgressBar()
        {
            long installedSize = 0;

            lock (InstalledFiles)
            {
                foreach (HashedFileInfo file in InstalledFiles)
                {
                    installedSize += file.Size;
                }
            }

            // Sizes are passed in thousands, so 2,500,000 bytes becomes 2500.
            Updater.ChangeConditions(0, TotalMissingSize / 1000, installedSize / 1000);

            // For example, 30,000,000 of 120,000,000 bytes installed gives "25.00 %" and "90.00 MB
            // left", counting 10^6 bytes per MB.
            double progressPerc = 100.0 * installedSize / TotalMissingSize;
            string perc = "0.00";
            string sizeString = "#,0.00";

            if(installedSize != TotalMissingSize)
            {
                Updater.ChangeProgressBarText(progressPerc.ToString(perc) + " %\n" +  ((TotalMissingSize - installedSize) / Math.Pow(10, 6)).ToString(sizeString) + " MB left");
            }else{
                Updater.ChangeProgressBarText("Finished downloading...");
            }
        }

        /// <summary>
        /// Backslashes become slashes and Uri escapes the result, so a space becomes %20. An
        /// address that is not a valid absolute URI yields an empty string.
        /// </summary>
        private string BuildAddress(HashedFileInfo file)
        {
            string address = BaseHttpPath + GameFolder.ToLower() + @"\" + file.Path + ".7z";
            address = address.Replace("\\", "/");

            Uri myUri;

            if (!Uri.TryCreate(address, UriKind.Absolute, out myUri))
                return string.Empty;

            address = myUri.AbsoluteUri;
            address = address.Replace("\\", "/");

            return address;
        }

        private void HandleDownload(HashedFileInfo missingFile)
        {
            // Download the file
            string address = BuildAddress(missingFile);
            string fileName = FileUtil.GetLauncherDirectory() + "\\" + GameFolder + "\\" + missingFile.Path.Replace("/", "\\");
           
            // Create the local directory if it does not exist
            DirectoryInfo directoryInfo = new DirectoryInfo(FileUtil.StripFileName(fileName));

            if(!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            
            using (var webClient = new WebClient())
            {
                try
                {
                    webClient.DownloadFile(address, fileName + ".7z");
                }
                catch(Exception e)
                {
                    // Only a WebException triggers the fallback to another listed path with the
                    // same hash. Any other error fails the file at once.
                    if (e.GetType() == typeof(WebException))
                    {
                        HashedFileInfo fileWithSameHash = RemoteFileList.FindMatchingHash(missingFile);
                        
                        if (fileWithSameHash != null)
                        {
                            address = BuildAddress(fileWithSameHash);
                            try
                            {
                                webClient.DownloadFile(address, fileName + ".7z");
                            }
                            catch (Exception ee)
                            {
                                // A failed file returns early and is queued again by
                                // RetryFailedFiles on the caller's next poll.
                                lock (FailedFiles) FailedFiles.Add(missingFile);
                                return;
                            }
                        }
                        else
                        {
                            lock (FailedFiles) FailedFiles.Add(missingFile);
                            return;
                        }
                    }
                    else
                    {
                        lock (FailedFiles) FailedFiles.Add(missingFile);
                        return;
                    }
                }         
            }

            try
            {               
                // Extract the file
                using (IArchive archive = ArchiveFactory.Open(fileName + ".7z"))
                {
                    // Every non-directory entry is written to the same target path with overwrite
                    // allowed.
                    foreach (IArchiveEntry entry in archive.Entries)
                    {
                        if (!entry.IsDirectory)
                        {
                            entry.WriteToFile(fileName, new ExtractionOptions
                            {   
                                Overwrite = true
                            });     
                        }
                    }
                }

                // Remove the archive
                FileInfo archiveFile = new FileInfo(fileName + ".7z");
                archiveFile.Delete();

                // A file counts as installed only after extraction and archive removal succeed.
                // The Contains check keeps a retried file from being counted twice.
                lock (InstalledFiles)
                {
                    if (!InstalledFiles.Contains(missingFile))
                        InstalledFiles.Add(missingFile);
                }
            }
            catch (Exception e)
            {
                // Any extraction or delete error marks the file as failed, so it is downloaded
                // again on the next retry.
                lock (FailedFiles) FailedFiles.Add(missingFile);
            }
        }
    }
}
