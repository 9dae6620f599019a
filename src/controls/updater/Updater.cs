/*
 * Brings the local game folder up to the server's version and reports each phase through
 * StateManager.State. When the versions differ, Update loads the remote file list. It then
 * repeatedly scans the game folder with FileChain, asks DifferenceChecker what is missing and
 * hands that to FileUpdater, until a scan finds nothing missing; only then is the local version
 * written. The static events carry texts and progress to any subscriber, on the calling thread.
 */
using LegacyLauncher.src.fileChain;
using LegacyLauncher.src.state;
using LegacyLauncher.src.updater;
using LegacyLauncher.src.updater.fileUpdater;
using System;
using System.Collections.Generic;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.src.controls.updater
{
    /// <summary>
    /// Runs the update and hands its texts and progress on to UpdaterControl. Holds no WPF type.
    /// </summary>
    public static class Updater
    {
        public static event Action<string> StateTextChanged;
        public static event Action<string> ProgressBarTextChanged;
        public static event Action<long, long, long> ConditionsChanged;

        public static void ChangeStateText(string text)
        {
            StateTextChanged?.Invoke(text);
        }

        public static void ChangeProgressBarText(string text)
        {
            ProgressBarTextChanged?.Invoke(text);
        }

        public static void ChangeConditions(long minimum, long maximum, long value)
        {
            ConditionsChanged?.Invoke(minimum, maximum, value);
        }

        public static void Update(string httpAddress)
        {
            StateManager.State = LauncherState.INIT;

            VersionChecker versionChecker = new VersionChecker(httpAddress);

            if (!versionChecker.IsVersionMatching())
            {
                StateManager.State = LauncherState.LOAD_REMOTE_FILE_LIST;
                // httpAddress must end with "/" because file names are appended to it directly.
                RemoteFileList remoteFileList = new RemoteFileList(httpAddress + "filelist.xml");
                List<HashedFileInfo> missingFiles;

                // Checks the game folder again after each pass until no file is missing
                while ((missingFiles = DifferenceChecker.FindMissingFiles(remoteFileList.RemoteFiles, new FileChain().LocalFiles)).Count > 0)
                {
                    // A local version of "-1" means none is recorded, so this pass is a first
                    // install rather than a patch.
                    StateManager.State = versionChecker.LocalVersion == "-1" ? LauncherState.INSTALL : LauncherState.PATCH;
                    new FileUpdater(httpAddress, missingFiles, remoteFileList);
                }

                versionChecker.UpdateLocalVersion();
            }

            StateManager.State = LauncherState.READY_TO_PLAY;
        }
    }
}
