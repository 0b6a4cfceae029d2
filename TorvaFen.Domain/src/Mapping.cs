/*
 * Implements IMapping; the constructor gives Extensions an empty list, while Alias, Unc and Owner
 * start null.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public class Mapping : IMapping
    {
        public Mapping()
        {
            Extensions = new List<string>();
        }

        public string Alias { get; set; }
        public string Unc { get; set; }
        public IUser Owner { get; set; }
        public List<string> Extensions { get; set; }
    }
}
