/*
 * Implements IUserFiles; Files starts as an empty list, and User stays null until assigned.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public class UserFiles : IUserFiles
    {
        public UserFiles()
        {
            Files = new List<IFileRecord>();
        }

        public IUser User { get; set; }
        public List<IFileRecord> Files { get; set; }
    }
}
