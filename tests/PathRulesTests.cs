/*
 * Checks the PathEquals and PathStartsWith string extensions on paths built from the platform's
 * separator, so each case holds on every OS.
 */
using System.IO;
using TorvaFen.Domain.Extensions;
using Xunit;

namespace Backend.Tests
{
    public class PathRulesTests
    {
        private static readonly char s = Path.DirectorySeparatorChar;

        [Fact]
        public void PathEquals_IgnoresCaseAndTrailingSeparator()
        {
            Assert.True($"C:{s}Test{s}".PathEquals($"c:{s}test"));
            Assert.True($"C:{s}Test".PathEquals($"C:{s}TEST{s}"));
            Assert.False($"C:{s}Test".PathEquals($"C:{s}Test2"));
        }

        [Fact]
        public void PathStartsWith_IgnoresCase_AndASeparatorEndedPrefixMatchesWholeNames()
        {
            Assert.True($"C:{s}Test{s}Sub".PathStartsWith($"c:{s}test{s}"));
            // The prefix ends in a separator, so Testing does not count as being under Test.
            Assert.False($"C:{s}Testing".PathStartsWith($"C:{s}Test{s}"));
        }
    }
}
