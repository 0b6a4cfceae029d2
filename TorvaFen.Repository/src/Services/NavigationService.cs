/*
 * Answers folder-listing and search requests over file records stored per owner, whose path, name
 * and owner are decrypted on the way out. Both public methods resolve the owner from a key and
 * value, query that owner's rows and map each row through MapDataToFileSystemInfo. A listing keeps
 * files whose parent directory is the requested path. It also turns every deeper folder into its
 * immediate child under that path via IsSubFolder, MapAtPath and PathEqualityComparer, so nested
 * folders collapse into one entry.
 */
using System;
using System.Data.Linq;
using System.Linq;
using Data = TorvaFen.Repository.Data;
using TorvaFen.Domain;
using Path = System.IO.Path;
using System.Collections.Generic;
using System.Web.Configuration;
using TorvaFen.Repository.Mapping;

namespace TorvaFen.Repository.Services
{
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [System.Obsolete("Use ASMX services instead.")]
    public class NavigationService : INavigationService
    {
        // get folder listing
        public FileSystemInfo[] GetDirectoryListing(string path, string key, string value)
        {
            // Get username with key and value
            string encryptedUser = new UserKeyMapping().GetUsernameFromKey(key, value);
            // The context is disposed on return, so the result is built into an array inside the
            // using block.
            using (var context = new Data.Context())
            {
                // The filter compares against the stored Owner column, which is decrypted later,
                // so the looked-up username must be in that stored form; the query runs each time
                // it is enumerated, which happens twice below.
                var entries = from f in context.FileSystemInfos
                              where f.Owner == encryptedUser
                              select f;

                // Folders come from each row's Path, so many rows in one directory yield a single
                // folder.
                var directories = MapDataToFileSystemInfo(entries, true);
              
                // Find files in the same location as the query path
                var filesAtCurrentDirectory = MapDataToFileSystemInfo(entries, false).Where(f=>Path.GetDirectoryName(f.Path).Equals(path, StringComparison.InvariantCultureIgnoreCase));
                
                // find folders in the current directory

                var itemsAtCurrentDirectory = directories.Where(f => IsSubFolder(f, path));
                // For path docs, folders docs\2020\jan and docs\2020\feb both pass IsSubFolder,
                // MapAtPath rewrites each to docs\2020, and Distinct keeps one.
                var directoriesAtCurrentDirectory = MapAtPath(itemsAtCurrentDirectory, path).Distinct(new PathEqualityComparer()); //we want unique paths here to avoid duplicates

                // Union places folders ahead of files and drops items equal under the default
                // equality comparer.
                return directoriesAtCurrentDirectory.Union(filesAtCurrentDirectory).ToArray();
            }
        }

        /// <summary>
        /// Rewrites each folder's Path in place; the input is a deferred Where over the folder
        /// list, returned as is, so Distinct enumerates it again and re-runs IsSubFolder on the
        /// rewritten paths, which still pass.
        /// </summary>
        private IEnumerable<FileSystemInfo> MapAtPath(IEnumerable<FileSystemInfo> folders, string path)
        {
            foreach (var folder in folders)
            {
                // With path docs\ and folder docs\2020\jan, Substring gives 2020\jan, the first
                // non-empty segment is 2020, and Combine yields docs\2020; path docs gives the
                // same, since the leading separator is dropped as an empty entry.
                var extra = folder.Path.Substring(path.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).First();
                folder.Path = Path.Combine(path, extra);
            }

            return folders;
        }

        /// <summary>
        /// True only for a DirectoryInfo strictly below path; files, other types and the folder
        /// equal to path are excluded.
        /// </summary>
        private bool IsSubFolder(FileSystemInfo fileSystemInfo, string path)
        {
            if (fileSystemInfo is FileInfo)
            {
                return false;
            }

            var folder = fileSystemInfo as DirectoryInfo;
            if (folder == null)
            {
                return false;
            }

            var actualPath = folder.Path.TrimEnd(Path.DirectorySeparatorChar);
            // Trailing separators are removed on both sides, and trailing whitespace from path, so
            // docs and docs\ compare alike.
            path = path.TrimEnd().TrimEnd(Path.DirectorySeparatorChar);

            if (path == actualPath)
            {
                return false;
            }

            if (!actualPath.StartsWith(path))
            {
                return false;
            }

            // The separator check keeps a sibling sharing a prefix out: for path docs, docs\a
            // passes but docsold fails because index 4 holds o. An empty path makes every
            // non-empty folder a subfolder.
            return path.Length == 0 || actualPath[path.Length] == Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Builds domain objects with one Encryption instance into a finished list, so the query
        /// executes during this call.
        /// </summary>
        private IEnumerable<FileSystemInfo> MapDataToFileSystemInfo(IEnumerable<Data.FileSystemInfo> data, bool mapAsFolder = false)
        {
            var encryptor = new Services.Encryption();

            var ret = new List<FileSystemInfo>();
            foreach (var file in data)
            {
                FileSystemInfo fileOrFolder;

                if (mapAsFolder)
                {
                    var folder = new DirectoryInfo();
                    fileOrFolder = folder;

                    folder.Path = encryptor.Decrypt(file.Path);

                    //avoid duplicate folders
                    if (ret.Any(d=>d.Path == folder.Path))
                    {
                        // The first row seen for a decrypted path wins, so the kept folder's owner
                        // and times come from that row.
                        continue;
                    }
                }
                else
                {
                    var realFile = new FileInfo();
                    fileOrFolder = realFile;

                    // A null Length maps to zero.
                    realFile.Length = file.Length ?? 0;
                    // A file's full path is its decrypted directory joined with its decrypted
                    // name.
                    realFile.Path = Path.Combine(encryptor.Decrypt(file.Path), encryptor.Decrypt(file.Name));
                }

                fileOrFolder.Owner = encryptor.Decrypt(file.Owner);
                fileOrFolder.CreationTime = file.CreationTime;
                fileOrFolder.LastWriteTime = file.LastWriteTime;
                fileOrFolder.LastAccessTime = file.LastAccessTime;

                ret.Add(fileOrFolder);
            }

            return ret;
        }

        //get query from the database and return fileinfos
        public FileSystemInfo[] Search(string query, string key, string value)
        {
            string encryptedUser = new UserKeyMapping().GetUsernameFromKey(key, value);
            using (var context = new Data.Context())
            {
                var data = from f in context.FileSystemInfos
                           where f.Owner == encryptedUser
                           select f;

                // Only file entries are searched, since mapAsFolder defaults to false; the match
                // is a case-insensitive substring test on Name, an empty query matches every file
                // and a null query throws.
                return MapDataToFileSystemInfo(data).Where(f => f.Name.ToLower().Contains(query.ToLower())).ToArray();
            }
        }
    }
}
