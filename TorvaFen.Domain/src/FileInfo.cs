/*
 * File entry that adds a byte Length. Name is the final Path component, and System.IO.Path is
 * spelled out because the inherited Path property hides that class name.
 */
using System.IO;
using System.Xml.Serialization;

namespace TorvaFen.Domain
{
    public class FileInfo : FileSystemInfo
    {
        private long _length;

        public long Length
        {
            get { return _length; }
            set { _length = value; }
        }

        public override string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }
    }
}
