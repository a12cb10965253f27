/*
 * Checks MessagePathStructure, which builds the file path of a stored message under a root folder
 * from a format of bracketed keywords. FixedTime makes the path predictable.
 */
using System;
using System.IO;
using Xtee.Core;
using Xunit;

namespace Xtee.Tests
{
    public class MessageStorageTests
    {
        class FixedTime : IPreciceTimeOfDay
        {
            public DateTime Resolve()
            {
                // 451234 ticks is 45.1234 ms, which the file names show as 045123, the sub-second
                // part in six digits.
                return new DateTime(2026, 3, 4, 14, 5, 9).AddTicks(451234);
            }
        }

        [Fact]
        public void DefaultFormatGivesNestedFoldersAndKeywordsAreRequired()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The default format nests service, year, month and day, then 123 taken from EE123.
            // EnsureFolder creates that folder chain.
            var structure = new MessagePathStructure(root, true, null, "EE123", "svc", new FixedTime()).EnsureFolder();
            Assert.Equal(Path.Combine(root, "svc", "2026", "3", "4", "123", "2026-3-4__14-05-09__045123.request.txt"), structure.FullPath);
            Assert.True(Directory.Exists(Path.Combine(root, "svc", "2026", "3", "4", "123")));

            // [[ and ]] around [type] produce literal brackets, [month:00] and [day:00] pad to two
            // digits, and the backslash starts a subfolder.
            structure.SetFormat(@"[[[type]]]\[year]-[month:00]-[day:00]_[timeofday]_[ms].txt");
            Assert.Equal(Path.Combine(root, "[request]", "2026-03-04_14-05-09_045123.txt"), structure.FullPath);

            // This format lacks [ms] and is rejected with MessagePathStructureInvalid once its
            // path is evaluated.
            Assert.Throws<MessagePathStructureInvalid>(() => structure.SetFormat(@"[service]\[year]-[month]-[day]__[timeofday].[type].txt").FullPath);
        }
    }
}
