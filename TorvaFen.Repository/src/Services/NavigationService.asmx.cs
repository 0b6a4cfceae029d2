/*
 * Lists one folder, or searches file names, for the user that UserKeyMapping resolves from a key
 * and value pair. Each web method filters stored rows by that owner value, and
 * MapDataToFileSystemInfo decrypts the rows into domain objects. GetDirectoryListing maps the same
 * rows twice: as files, kept when their parent is the requested folder, and as folders, which
 * IsSubFolder and MapAtPath reduce to the immediate children.
 */
using System.ComponentModel;
using System.Linq;
using System.Web.Script.Services;
using System.Web.Services;
using TorvaFen.Domain;
using TorvaFen.Domain.Extensions;
using TorvaFen.Repository.Data;
using TorvaFen.Repository.Mapping;
using FileSystemInfo = TorvaFen.Domain.FileSystemInfo;
using PathEqualityComparer = TorvaFen.Repository.Mapping.PathEqualityComparer;

namespace TorvaFen.Repository.Services
{
    /// <summary>
    /// Lists and searches the files and folders stored for a user.
    /// </summary>
    [WebService(Namespace = "http://services.vendor.example")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    public class NavigationServiceAsmx : System.Web.Services.WebService
    {
        
        [WebMethod]
        public FileSystemInfo[] GetDirectoryListing(string path, string key, string value)
        {
            // Appends a trailing separator so the prefix test in MapAtPath and IsSubFolder matches
            // whole folder names; an empty or null path becomes empty and means the root.
            path = string.IsNullOrEmpty(path) || path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ?
                        path ?? string.Empty : path + System.IO.Path.DirectorySeparatorChar;
            // This value is compared with the stored Owner as it is; Owner is decrypted only on
            // the returned objects.
            var encryptedUser = new UserKeyMapping().GetUsernameFromKey(key, value);

            using (var context = new Data.Context())
            {
                // This is a deferred query, so each MapDataToFileSystemInfo call below enumerates
                // it again.
                var entries = context.FileSystemInfos.Where(f =>
                    f.Owner == encryptedUser);
                // A file is kept only when PathEquals matches its parent folder against the
                // normalized path.
                var filesInPath = MapDataToFileSystemInfo(entries)
                                            .Where(f => System.IO.Path.GetDirectoryName(f.Path).PathEquals(path))
                                            .OrderBy(f => f.Name);

                // The same rows are mapped as folders, so every folder holding a file becomes a
                // candidate, however deep it lies below path.
                var childrenFolders = MapDataToFileSystemInfo(entries, true);

                // With a backslash separator and path "docs\", the folders "docs\2020\jan" and
                // "docs\2020\feb" both become "docs\2020", and PathEqualityComparer keeps one of
                // them.
                var foldersInPath = MapAtPath(childrenFolders
                                            .Where(f => IsSubFolder(f, path)), path)
                                            .Distinct(new PathEqualityComparer())
                                            .OrderBy(f => f.Name);
                // Folders come before files, and ToArray runs inside the using block so the lazy
                // filters finish before the context is disposed.
                return foldersInPath.Union(filesInPath).ToArray();
            }
        }

        /// <summary>
        /// Rewrites each Path in place to path plus its first segment below path, which needs every
        /// folder to start with path. It returns the lazy IsSubFolder filter it was given, so
        /// enumerating the result tests the shortened paths again; they still pass.
        /// </summary>
        private System.Collections.Generic.IEnumerable<FileSystemInfo> MapAtPath
            (System.Collections.Generic.IEnumerable<FileSystemInfo> folders, string path)
        {
            foreach(var folder in folders)
            {
                    var rootFolder = folder.Path
                                           .Substring(path.Length)
                                           .Split(new[] { System.IO.Path.DirectorySeparatorChar }, System.StringSplitOptions.RemoveEmptyEntries)
                                           .First();
                    folder.Path = System.IO.Path.Combine(path, rootFolder);
            }
            return folders;
        }

        /// <summary>
        /// Keeps only folders strictly below path; the folder at path itself is excluded, so a
        /// listing does not show the current folder as its own child.
        /// </summary>
        private bool IsSubFolder(FileSystemInfo fileSystemInfo, string path)
        {
            if (fileSystemInfo is FileInfo)
                return false;

            var subFolder = fileSystemInfo as DirectoryInfo;
            if (subFolder == null)
                return false;

            if (path.PathEquals(subFolder.Path)) 
                return false;
            
            return subFolder.Path.PathStartsWith(path);
        }

        /// <summary>
        /// Returns a filled List, so each call enumerates data once and the later filters work in
        /// memory.
        /// </summary>
        private System.Collections.Generic.IEnumerable<FileSystemInfo> MapDataToFileSystemInfo
            (System.Collections.Generic.IEnumerable<Data.FileSystemInfo> data, bool mapAsFolder = false)
        {
            Encryption encryption = new Encryption();
            var infos = new System.Collections.Generic.List<FileSystemInfo>();
            foreach (var fileSystemInfo in data)
            {
                FileSystemInfo info;
                if (mapAsFolder)
                {
                    var folder = new DirectoryInfo();
                    info = folder;
                    folder.Path = encryption.Decrypt(fileSystemInfo.Path);
                    // Compares the decrypted Path by ordinal string equality, so several files in
                    // one folder give one DirectoryInfo.
                    if (infos.Any(d => d.Path == folder.Path))
                        continue;
                }
                else
                {
                    var file = new FileInfo();
                    info = file;
                    file.Length = fileSystemInfo.Length ?? 0;
                    file.Path = System.IO.Path.Combine(
                                    encryption.Decrypt(fileSystemInfo.Path),
                                    encryption.Decrypt(fileSystemInfo.Name));
                }

                // Of the fields shared by both kinds, only Owner is decrypted.
                info.Owner = encryption.Decrypt(fileSystemInfo.Owner);
                info.CreationTime = fileSystemInfo.CreationTime;
                info.LastWriteTime = fileSystemInfo.LastWriteTime;
                info.LastAccessTime = fileSystemInfo.LastAccessTime;

                infos.Add(info);
            }
            return infos;
        }

        [WebMethod]
        public FileSystemInfo[] Search(string query, string key, string value)
        {
            var encryptedUser = new UserKeyMapping().GetUsernameFromKey(key, value);

            using (var context = new Data.Context())
            {
                var entries = context.FileSystemInfos.Where(f =>
                    f.Owner == encryptedUser);
                // Returns files only, never folders, whose Name contains query once both are
                // lowered; an empty query matches every file, and a null query throws at ToLower.
                var search = MapDataToFileSystemInfo(entries)
                                            .Where(f => f.Name.ToLower().Contains(query.ToLower()))
                                            .OrderBy(f => f.Name);
                return search.ToArray();
            }
        }
    }
}
