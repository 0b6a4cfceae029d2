/*
 * Contract tying an alias and a UNC path to an owning user and an extension list.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public interface IMapping
    {
        string Alias { get; set; }
        string Unc { get; set; }
        IUser Owner { get; set; }
        List<string> Extensions { get; set; }
    }
}
