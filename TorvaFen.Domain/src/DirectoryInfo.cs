/*
 * Directory entry whose Name is the last segment of Path, e.g. C:\Data\Reports gives Reports.
 */
using System.IO;
using System.Linq;

namespace TorvaFen.Domain
{
    public class DirectoryInfo : FileSystemInfo
    {
        public override string Name
        {
            get { return this.Path.Split(System.IO.Path.DirectorySeparatorChar).Last(); }
        }
    }
}
