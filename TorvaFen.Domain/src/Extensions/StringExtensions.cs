using System;
using System.IO;

namespace TorvaFen.Domain.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Unlike string.IsNullOrEmpty, this also returns true for strings made only of whitespace,
        /// since Trim removes it, e.g. "  " gives true.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string s)
        {
            if (s == null) return true;
            return s.Trim() == string.Empty;
        }

        /// <summary>
        /// Compares two paths ignoring case and a trailing separator, e.g. "C:\Test\" equals "c:\test".
        /// </summary>
        public static bool PathEquals(this string s, string path)
        {
            return string.Equals(s.TrimEnd(Path.DirectorySeparatorChar), path.TrimEnd(Path.DirectorySeparatorChar),
                                 StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A case-insensitive prefix test; a prefix that ends in a separator matches whole folder names.
        /// </summary>
        public static bool PathStartsWith(this string s, string prefix)
        {
            return s.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
