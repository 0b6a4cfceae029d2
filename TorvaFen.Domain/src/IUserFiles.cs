/*
 * Contract pairing one user with a list of file records.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public interface IUserFiles
    {
        IUser User { get; set; }
        List<IFileRecord> Files { get; set; }
    }
}
