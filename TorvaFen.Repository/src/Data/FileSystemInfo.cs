using System;
using System.Data.Linq.Mapping;

namespace TorvaFen.Repository.Data
{
    /// <summary>
    /// A published file: Path is its folder and Name its file name, both encrypted, as is Owner.
    /// </summary>
    [Table(Name = "FileSystemInfos")]
    public class FileSystemInfo
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Path { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public string Owner { get; set; }

        [Column]
        public DateTime CreationTime { get; set; }

        [Column]
        public DateTime LastAccessTime { get; set; }

        [Column]
        public DateTime LastWriteTime { get; set; }

        [Column]
        public long? Length { get; set; }
    }
}
