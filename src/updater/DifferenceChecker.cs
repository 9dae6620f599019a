/*
 * Compares the remote file list with the local one using HashedFileInfo.Equals, which matches
 * hash, size and path containment. Local entries with no remote match are deleted from the game
 * directory unless their path lies under a preserved folder. Remote entries with no local match
 * are returned as the files to download. Deletion happens first, so by the time the list is
 * returned, stale local copies are already gone.
 */
using LegacyLauncher.src.controls.updater;
using LegacyLauncher.src.updater.fileUpdater;
using LegacyLauncher.src.util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.updater
{
    public class DifferenceChecker
    {
        /// <summary>
        /// Finds list of missing files between local and remote files and deletes local files that are not on the remote list.
        /// </summary>
        /// <param name="remoteFiles">The list of remote files</param>
        /// <param name="localFiles">The list of local files</param>
        /// <returns>A list of files that we need to download</returns>
        public static List<HashedFileInfo> FindMissingFiles(List<HashedFileInfo> remoteFiles, List<HashedFileInfo> localFiles)
        {
            Updater.ChangeProgressBarText("Checking which files are missing.");

            List<HashedFileInfo> matchedFiles = new List<HashedFileInfo>();
            List<HashedFileInfo> missingFiles = new List<HashedFileInfo>();
            List<HashedFileInfo> notNeededFiles = new List<HashedFileInfo>();

            // Delete local files that we don't have on remote list
            localFiles.ForEach(local =>
            {
                // A local entry survives only if some remote entry equals it. Its path is joined
                // under the game directory to find the file on disk.
                if (local != null && remoteFiles.Find(x => x.Equals(local)) == null)
                {
                    FileInfo fileInfo = new FileInfo(FileUtil.GetGameDirectory() + "\\" + local.Path);

                    // Errors from the check or the delete are ignored, so one file that cannot be
                    // removed does not stop the scan of the rest.
                    try
                    {
                        if (!preservedDirectories.IsInPreservedDirectory(fileInfo.FullName))
                        {
                            notNeededFiles.Add(local);
                            fileInfo.Delete();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            });

            // Null remote entries are skipped. For example, a file whose hash changed on the
            // server ends up here as missing, while its old local copy was removed above.
            foreach (var remote in remoteFiles)
            {
                if (remote != null)
                {
                    if (localFiles.Find(x => x.Equals(remote)) == null)
                        missingFiles.Add(remote);
                    else
                        matchedFiles.Add(remote);
                }
            }
            
            return missingFiles;
        }

        private static void LogMissingFiles(List<HashedFileInfo> localFiles, List<HashedFileInfo> missing)
        {
            foreach (HashedFileInfo file in missing)
            {
                HashedFileInfo sameClient = localFiles.Find(x => x.PathEquals(file));
            }
        }

        private static PreservedDirectories preservedDirectories = new PreservedDirectories();
        /// <summary>
        /// A single static instance keeps the list across calls. Only Game\MMO\Saved is registered,
        /// by AddSavedFolder.
        /// </summary>
        private class PreservedDirectories
        {
            private List<string> Directories;

            public PreservedDirectories()
            {
                Directories = new List<string>();
                AddSavedFolder();
            }

            private void AddSavedFolder()
            {
                Directories.Add(@"Game\MMO\Saved");
            }

            /// <summary>
            /// Normalises slashes and case, then tests for the folder as a substring anywhere in
            /// the path. For example, C:\x\game\mmo\saved\a.sav matches because it contains
            /// game\mmo\saved.
            /// </summary>
            public bool IsInPreservedDirectory(string file)
            {
                bool found = false;

                Directories.ForEach(x =>
                {
                    if(file.Replace("/", "\\").ToLower().Contains(x.ToLower()))
                        found = true;
                });

                return found;
            }
        }
    }
}
