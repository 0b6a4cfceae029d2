/*
 * Contract for one recorded file: its mapping, path, three timestamps and length, each readable
 * and settable.
 */
using System;

namespace TorvaFen.Domain
{
    public interface IFileRecord
    {
        string Mapping { get; set; }
        string Path { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
        DateTime AccessedDate { get; set; }
        int Length { get; set; }
    }
}
