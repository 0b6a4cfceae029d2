using System;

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
    }
}
