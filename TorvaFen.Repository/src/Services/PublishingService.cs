/*
 * Records a user's file and directory listing in the FileSystemInfos table, with path, name and
 * owner stored encrypted. PublishPath makes two passes over one data context. Entries whose
 * EntryType is "A" become new rows, and entries whose EntryType is "D" delete existing rows
 * matched on encrypted path, name and owner. The Obsolete attribute points callers to the ASMX
 * class, which carries the same logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.ServiceModel;
using System.ServiceModel.Activation;
using TorvaFen.Domain;
using TorvaFen.Repository.Data;

namespace TorvaFen.Repository.Services
{
    /// <summary>
    /// PublishingService allows the client to publish their folder structure to the server.
    /// </summary>
    [Obsolete("Use ASMX services instead.")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class PublishingService : IPublishingService
    {
        /// <summary>
        /// Publishes the directory and file structure to the server.
        /// </summary>
        /// <param name="user">The user id.</param>
        /// <param name="info">The file and directory information.</param>
        public void PublishPath(string user, IList<TorvaFen.Domain.FileSystemInfo> info)
        {
            // One Encryption instance serves the owner, every path and every name. The "D" lookup
            // compares against stored encrypted values, so matches depend on Encrypt giving the
            // same output for the same input.
            Encryption encryption = new Encryption();
            string encryptedUser = encryption.Encrypt(user);

            using (Context db = new Context())
            {
                var files = info.Where(i => i.EntryType == "A");
                foreach (var file in files)
                {
                    // Path keeps only the parent folder. For "C:\docs\a.txt" the row gets an
                    // encrypted "C:\docs", and the name goes in its own column.
                    string encryptedPath = encryption.Encrypt(System.IO.Path.GetDirectoryName(file.Path));
                    string encryptedName = encryption.Encrypt(file.Name);

                    var data = new Repository.Data.FileSystemInfo
                    {
                        Path = encryptedPath,
                        Name = encryptedName,
                        Owner = encryptedUser,
                        CreationTime = file.CreationTime,
                        LastAccessTime = file.LastAccessTime,
                        LastWriteTime = file.LastWriteTime
                    };

                    // Only file entries carry a size; directory entries leave Length unset.
                    if (file is TorvaFen.Domain.FileInfo)
                    {
                        data.Length = (file as TorvaFen.Domain.FileInfo).Length;
                    }

                    db.FileSystemInfos.InsertOnSubmit(data);
                }
                // Inserts are committed before the deletes are built, so a "D" entry can remove a
                // row added earlier in this same call.
                db.SubmitChanges();

                var paths = info.Where(i => i.EntryType == "D");
                foreach (var path in paths)
                {
                    string encryptedPath = encryption.Encrypt(System.IO.Path.GetDirectoryName(path.Path));
                    string encryptedName = encryption.Encrypt(path.Name);

                    db.FileSystemInfos.DeleteAllOnSubmit(db.FileSystemInfos.Where(f => f.Path == encryptedPath && f.Name == encryptedName && f.Owner == encryptedUser));
                }
                db.SubmitChanges();
            }
        }
    }
}
