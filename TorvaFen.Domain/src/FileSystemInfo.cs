/*
 * Abstract base holding the timestamps, path, owner and entry type shared by file and directory
 * entries, with each subclass deriving Name from Path. The XmlInclude attributes let XmlSerializer
 * write and read FileInfo and DirectoryInfo instances through a FileSystemInfo reference.
 */
using System;
using System.Xml.Serialization;

namespace TorvaFen.Domain
{
    [XmlInclude(typeof(FileInfo))]
    [XmlInclude(typeof(DirectoryInfo))]
    public abstract class FileSystemInfo
    {
        private DateTime _creationTime;
        private DateTime _lastAccessTime;
        private DateTime _lastWriteTime;
        private string _path;
        private string _owner;
        private string _entryType;

        /// <summary>
        /// Get-only, so XmlSerializer skips it; after loading, it is recomputed from Path.
        /// </summary>
        public abstract string Name { get; }

        public DateTime CreationTime
        {
            get { return _creationTime; }
            set { _creationTime = value; }
        }

        public DateTime LastAccessTime
        {
            get { return _lastAccessTime; }
            set { _lastAccessTime = value; }
        }

        public DateTime LastWriteTime
        {
            get { return _lastWriteTime; }
            set { _lastWriteTime = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }   
        }

        public string Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public string EntryType
        {
            get { return _entryType; }
            set { _entryType = value; }
        }
    }
}
