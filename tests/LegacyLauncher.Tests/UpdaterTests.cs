/*
 * Runs the updater pieces against patch folders made by MakePatchFolder and the real game folder:
 * version checks, the remote file list, local scanning, difference finding, file updating, and a
 * full install followed by a patch.
 */
using LegacyLauncher.src.controls.updater;
using LegacyLauncher.src.fileChain;
using LegacyLauncher.src.state;
using LegacyLauncher.src.updater;
using LegacyLauncher.src.updater.fileUpdater;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static LegacyLauncher.src.updater.RemoteFileList;

namespace LegacyLauncher.Tests
{
    public class UpdaterTests : LauncherFolderTest
    {
        /// <summary>
        /// Two game files, one of them nested, so paths with subfolders are covered; "hello\n" is 6
        /// bytes.
        /// </summary>
        private static readonly Dictionary<string, string> GameFiles = new Dictionary<string, string>
        {
            { "MMO.exe", "game" },
            { "MMO/Content/Paks/MMO.pak", "hello\n" }
        };

        [Fact]
        public void VersionMatchesOnceTheEncodedVersionIsWritten()
        {
            string server = MakePatchFolder("1.2.0", GameFiles);
            VersionChecker versionChecker = new VersionChecker(server);

            Assert.Equal("1.2.0", versionChecker.RemoteVersion);
            // No version file exists yet, so the local version reads as "-1".
            Assert.Equal("-1", versionChecker.LocalVersion);
            Assert.False(versionChecker.IsVersionMatching());

            versionChecker.UpdateLocalVersion();

            // The version file holds an encoded form, not the plain version text.
            Assert.DoesNotContain("1.2.0", File.ReadAllText(Path.Combine(LauncherDirectory, "version.txt")));
            Assert.True(new VersionChecker(server).IsVersionMatching());
        }

        [Fact]
        public void UnreachableServerGivesNoVersion()
        {
            // Points at a temp folder that is never created, so nothing can be read from it.
            string server = new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).AbsoluteUri + "/";

            Assert.Equal("-1", new VersionChecker(server).RemoteVersion);
        }

        [Fact]
        public void FileListSkipsIncompleteEntriesReadsSizesOver2GBAndFindsTheSameHash()
        {
            string list = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Entry c has no Hash and should be skipped, d's size exceeds Int32.MaxValue, and a
            // and b share a hash.
            File.WriteAllText(list, "<FileList>" +
                @"<File><Path>MMO\a.pak</Path><Size>3</Size><Hash>ABC</Hash></File>" +
                @"<File><Path>MMO\b.pak</Path><Size>3</Size><Hash>ABC</Hash></File>" +
                @"<File><Path>MMO\c.pak</Path><Size>3</Size></File>" +
                @"<File><Path>MMO\d.pak</Path><Size>3000000000</Size><Hash>DEF</Hash></File>" +
                "</FileList>");

            RemoteFileList remoteFileList = new RemoteFileList(new Uri(list).AbsoluteUri);

            // Three of the four entries remain once c is dropped, which leaves d at index 2.
            Assert.Equal(3, remoteFileList.RemoteFiles.Count);
            Assert.Equal(3000000000, remoteFileList.RemoteFiles[2].Size);
            // Looking up a's hash yields b rather than a itself.
            Assert.Equal(@"MMO\b.pak", remoteFileList.FindMatchingHash(remoteFileList.RemoteFiles[0]).Path);
        }

        [Fact]
        public void FileChainListsTheGameFilesWithPathSizeAndHash()
        {
            WriteFiles(GameDirectory, GameFiles);

            List<HashedFileInfo> localFiles = new FileChain().LocalFiles;

            Assert.Equal(2, localFiles.Count);
            // Compared through ToString, with the nested path using backslashes and a size of 6.
            Assert.Contains(localFiles, x => x.ToString() ==
                new HashedFileInfo(@"MMO\Content\Paks\MMO.pak", 6, "5891B5B522D5DF086D0FF0B110FBD9D21BB4FC7163AF34D08286A2E846F6BE03").ToString());
        }

        [Fact]
        public void DifferenceListsMissingFilesAndDeletesUnlistedOnesButSaves()
        {
            RemoteFileList remoteFileList = new RemoteFileList(MakePatchFolder("1.0", GameFiles) + "filelist.xml");
            // Old.pak is absent from the list, Saved/Player.sav sits under Saved, and MMO.exe
            // matches the served copy.
            WriteFiles(GameDirectory, new Dictionary<string, string>
            {
                { "MMO.exe", "game" },
                { "MMO/Old.pak", "old" },
                { "MMO/Saved/Player.sav", "save" }
            });

            List<HashedFileInfo> missingFiles = DifferenceChecker.FindMissingFiles(remoteFileList.RemoteFiles, new FileChain().LocalFiles);

            // Only the pak is missing; the scan deleted Old.pak but kept the save file.
            Assert.Equal(@"MMO\Content\Paks\MMO.pak", Assert.Single(missingFiles).Path);
            Assert.False(File.Exists(Path.Combine(GameDirectory, "MMO/Old.pak")));
            Assert.True(File.Exists(Path.Combine(GameDirectory, "MMO/Saved/Player.sav")));
        }

        [Fact]
        public void FileUpdaterKeepsFilesInPlaceReplacesChangedOnesAndInstallsFromTheSameHash()
        {
            string server = MakePatchFolder("1.0", new Dictionary<string, string>
            {
                { "MMO/a.pak", "same" },
                { "MMO/b.pak", "same" },
                { "MMO/c.pak", "new" },
                { "MMO/d.pak", "kept" }
            });
            // Without b's archive on the server, b can only come from a.pak, which shares its
            // hash.
            File.Delete(new Uri(server + "game/MMO/b.pak.7z").LocalPath);
            WriteFiles(GameDirectory, new Dictionary<string, string> { { "MMO/c.pak", "old" }, { "MMO/d.pak", "kept" } });
            // An old timestamp on d shows afterwards whether the unchanged file was rewritten.
            DateTime written = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(Path.Combine(GameDirectory, "MMO/d.pak"), written);
            RemoteFileList remoteFileList = new RemoteFileList(server + "filelist.xml");

            // Every remote file is passed, including d, which already matches.
            new FileUpdater(server, remoteFileList.RemoteFiles, remoteFileList);

            Assert.Equal("same", File.ReadAllText(Path.Combine(GameDirectory, "MMO/b.pak")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(GameDirectory, "MMO/c.pak")));
            Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(GameDirectory, "MMO/d.pak")));
        }

        [Fact]
        public void UpdateInstallsTheGameThenPatchesItWhenTheVersionChanges()
        {
            // No version file exists, so this run installs from scratch.
            Updater.Update(MakePatchFolder("1.0", GameFiles));

            Assert.Equal("hello\n", File.ReadAllText(Path.Combine(GameDirectory, "MMO/Content/Paks/MMO.pak")));
            Assert.Equal("game", File.ReadAllText(Path.Combine(GameDirectory, "MMO.exe")));
            Assert.Equal(LauncherState.READY_TO_PLAY, StateManager.State);

            // Altering a local file and serving a new version forces a patch that restores the
            // file.
            File.WriteAllText(Path.Combine(GameDirectory, "MMO.exe"), "changed");
            string server = MakePatchFolder("1.1", GameFiles);
            Updater.Update(server);

            Assert.Equal("game", File.ReadAllText(Path.Combine(GameDirectory, "MMO.exe")));
            // After the patch, the local version matches the 1.1 server.
            Assert.True(new VersionChecker(server).IsVersionMatching());
        }
    }
}
