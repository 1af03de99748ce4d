/*
 * Passes pairs of alarm sources to AlarmSourceKeyHelper.AlarmSourceEquals and checks each result
 * against the expected bool.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // An alarm event finds its executing rules through AlarmSourceEquals: a detection matches by
    // channel, an input by device and input number, an external trigger by user; types never mix.
    public class AlarmSourceMatchingTests
    {
        /// <summary>
        /// Two random Guids per run: A is the shared identifier and B the differing one, so the
        /// outcome never depends on particular values.
        /// </summary>
        private static readonly Guid A = Guid.NewGuid();
        private static readonly Guid B = Guid.NewGuid();

        /// <summary>
        /// The cases cover matching and differing detections and inputs, two externals with the
        /// same user, and a final pair of different types. In that pair the detection's channel and
        /// the input's device are both A, and the result is still false.
        /// </summary>
        public static TheoryData<MarshalAlarmSourceBase, MarshalAlarmSourceBase, bool> Cases =>
            new TheoryData<MarshalAlarmSourceBase, MarshalAlarmSourceBase, bool>
            {
                { new MarshalAlarmSourceDetection { GuidChannel = A }, new MarshalAlarmSourceDetection { GuidChannel = A }, true },
                { new MarshalAlarmSourceDetection { GuidChannel = A }, new MarshalAlarmSourceDetection { GuidChannel = B }, false },
                { new MarshalAlarmSourceInput { DeviceGuid = A, AlarmInputNumber = 1 }, new MarshalAlarmSourceInput { DeviceGuid = A, AlarmInputNumber = 1 }, true },
                { new MarshalAlarmSourceInput { DeviceGuid = A, AlarmInputNumber = 1 }, new MarshalAlarmSourceInput { DeviceGuid = A, AlarmInputNumber = 2 }, false },
                { new MarshalAlarmSourceExternal { UserGuid = A }, new MarshalAlarmSourceExternal { UserGuid = A }, true },
                { new MarshalAlarmSourceDetection { GuidChannel = A }, new MarshalAlarmSourceInput { DeviceGuid = A }, false },
            };

        [Theory]
        [MemberData(nameof(Cases))]
        public void AlarmSourceEquals_MatchesSourcesByTheirIdentifyingFields(MarshalAlarmSourceBase first, MarshalAlarmSourceBase second, bool expected)
        {
            // Each case runs as its own test with its own pair.
            Assert.Equal(expected, AlarmSourceKeyHelper.AlarmSourceEquals(first, second));
        }
    }
}
