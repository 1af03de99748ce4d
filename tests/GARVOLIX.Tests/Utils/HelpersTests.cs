/*
 * Checks small helpers: the free file name picker, millisecond conversion and rounding of
 * DateTime, and the transliterator.
 */
using System;
using System.IO;
using GARVOLIX.Utils.Helpers;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class HelpersTests
    {
        [Fact]
        public void CreateNewFileIfExistPicksTheNextFreeName()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var path = Path.Combine(folder, "clip.avi");
                // A path with no file on disk comes back unchanged.
                Assert.Equal(path, FileSystemHelper.CreateNewFileIfExist(path));

                File.WriteAllText(path, "");
                File.WriteAllText(Path.Combine(folder, "clip (1).avi"), "");
                // With clip.avi and clip (1).avi taken, the next number, 2, is used, so numbering
                // skips names that are already taken.
                Assert.Equal(Path.Combine(folder, "clip (2).avi"), FileSystemHelper.CreateNewFileIfExist(path));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MillisecondsRoundTripAndCeilRoundsUpToTheStep()
        {
            var time = new DateTime(2020, 5, 1, 10, 0, 1, 250);
            Assert.Equal(time, time.ToTotalMilliseconds().ToDateTime());
            // One day after the epoch gives 86,400,000 ms, which shows the count starts at the
            // epoch.
            Assert.Equal(86400000L, new DateTime(1970, 1, 2).ToTotalMilliseconds());

            // 10:00:01.250 rounds up to the next whole minute, 10:01:00.
            Assert.Equal(new DateTime(2020, 5, 1, 10, 1, 0), time.Ceil(TimeSpan.FromMinutes(1)));
            // A time that already sits on the step stays unchanged.
            Assert.Equal(new DateTime(2020, 5, 1, 10, 1, 0), new DateTime(2020, 5, 1, 10, 1, 0).Ceil(TimeSpan.FromMinutes(1)));
        }

        [Fact]
        public void TransliteratesCyrillicAndKeepsTheRest()
        {
            // Cyrillic letters are replaced, some of them by several Latin letters, while the
            // underscore, hyphen and digit pass through.
            Assert.Equal("Kamera_Shchit-1", Transliterator.Convert("Камера_Щит-1"));
        }
    }
}
