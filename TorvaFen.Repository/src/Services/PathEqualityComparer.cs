/*
 * Equates FileSystemInfo items by Path using the PathEquals extension and hashes the Path string,
 * letting Distinct merge folder entries sharing a path.
 */
using TorvaFen.Domain;
using TorvaFen.Domain.Extensions;
using System.Collections.Generic;

namespace TorvaFen.Repository.Mapping
{
    public class PathEqualityComparer : IEqualityComparer<FileSystemInfo>
    {
        public bool Equals(FileSystemInfo x, FileSystemInfo y)
        {
            return x.Path.PathEquals(y.Path);
        }

        public int GetHashCode(FileSystemInfo obj)
        {
            return obj.Path.GetHashCode();
        }
    }
}
