/*
 * Checks BasePlayListValue's ordering and equality through a small subclass whose status is fixed
 * and whose server loading does nothing.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MediaSource.PlayList;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class PlayListValueTests
    {
        /// <summary>
        /// Each entry lasts one minute from its start, and isFake selects the fake entries'
        /// equality rule.
        /// </summary>
        private class Value : BasePlayListValue
        {
            private readonly bool _isFake;

            public Value(string path, DateTime start, bool isFake = false)
                : base(path, null, start, start.AddMinutes(1))
            {
                _isFake = isFake;
            }

            public override PlayListFileStatus Status { get { return PlayListFileStatus.Unknown; } }
            public override bool IsFake { get { return _isFake; } }
            public override void LoadFromServerAsync() { }
        }

        private static readonly DateTime T = new DateTime(2020, 1, 1, 10, 0, 0);

        [Fact]
        public void EntriesSortByStartTime()
        {
            var list = new List<BasePlayListValue> { new Value("c", T.AddMinutes(2)), new Value("a", T), new Value("b", T.AddMinutes(1)) };
            // Sort uses the values' own comparison, which orders them by start time.
            list.Sort();
            Assert.Equal(new[] { "a", "b", "c" }, list.ConvertAll(v => v.PathOnServer));
        }

        [Fact]
        public void RealEntriesMatchOnPathFakeOnesAlsoOnStart()
        {
            // Real entries with the same path are equal whatever their start times, while fake
            // entries with different starts are not equal.
            Assert.True(new Value("a", T).Equals(new Value("a", T.AddMinutes(5))));
            Assert.False(new Value("a", T, true).Equals(new Value("a", T.AddMinutes(5), true)));
            // A blank path never matches, even between real entries.
            Assert.False(new Value(" ", T).Equals(new Value(" ", T.AddMinutes(5))));
        }
    }
}
