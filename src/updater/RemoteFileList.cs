/*
 * Loads an XML manifest at construction and turns each File element with Path, Size and Hash
 * children into a HashedFileInfo in RemoteFiles. HashedFileInfo supplies the equality the updater
 * uses to compare local and remote files. FindMatchingHash lets a failed download fall back to
 * another listed file with the same content hash.
 */
using LegacyLauncher.src.updater.fileUpdater;
using System.Collections.Generic;
using System.Xml.Linq;

namespace LegacyLauncher.src.updater
{
    public class RemoteFileList
    {
        public List<HashedFileInfo> RemoteFiles = new List<HashedFileInfo>();

        public RemoteFileList(string httpLocation)
        {
            FetchXML(httpLocation);
        }

        public class HashedFileInfo
        {
            public string Path { get; private set; }
            public long Size { get; private set; }
            public string SHA256Hash { get; private set; }

            public HashedFileInfo(string path, long size, string hash)
            {
                Path = path;
                Size = size;
                SHA256Hash = hash;
            }

            public override string ToString()
            {
                return string.Format("Path: {0}, Size: {1}, SHA256 Hash: {2}", Path, Size, SHA256Hash);
            }

            public override bool Equals(object obj)
            {
                HashedFileInfo other = (HashedFileInfo)obj;
                // Two entries are equal when hash and size match and the argument's path contains
                // this path. For example, Data/a.pak equals Game/Data/a.pak in that direction but
                // not the reverse.
                return SHA256Hash.Equals(other.SHA256Hash) && Size == other.Size && other.Path.Contains(Path);
            }

            public bool PathEquals(HashedFileInfo obj)
            {
                return Path.Equals(obj.Path);
            }
        }

        public HashedFileInfo FindMatchingHash(HashedFileInfo missingFile)
        {
            foreach(var remoteFile in RemoteFiles)
            {
                // Returns the first entry with the same hash that is not equal to the given file,
                // meaning the same content listed elsewhere. Returns null if there is none.
                if (remoteFile.SHA256Hash == missingFile.SHA256Hash && !remoteFile.Equals(missingFile))
                    return remoteFile;
            }
            return null;
        }

        private void FetchXML(string httpLocation)
        {
            XDocument xmlDocument = null;

            try
            {
                // Any failure to load the manifest ends the process with exit code 1, so the loop
                // below only ever sees a loaded document.
                xmlDocument = XDocument.Load(httpLocation);
            }
            catch (System.Exception e)
            {
                System.Environment.Exit(1);
            }

            foreach (XElement fileElement in xmlDocument.Descendants("File"))
            {
                string path = null;
                long size = -1;
                string hash = null;

                // Descendants searches every depth, so nested elements with these names also
                // count, and a later one overwrites an earlier one.
                foreach (XElement parsedElement in fileElement.Descendants())
                {
                    switch (parsedElement.Name.ToString())
                    {
                        case "Path":
                            path = parsedElement.Value;
                            break;
                        case "Size":
                            size = long.Parse(parsedElement.Value);
                            break;
                        case "Hash":
                            hash = parsedElement.Value;
                            break;
                    }
                }

                // Elements missing any of the three fields are dropped. A non-numeric Size instead
                // throws from long.Parse above.
                if (path != null && size != -1 && hash != null)
                {
                    RemoteFiles.Add(new HashedFileInfo(path, size, hash));
                }
            }
        }
    }
}
