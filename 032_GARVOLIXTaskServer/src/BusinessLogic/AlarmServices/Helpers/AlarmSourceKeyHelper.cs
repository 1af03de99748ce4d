/*
 * Matches alarm sources and alarm rules against collections of existing keys, so a caller can find
 * the stored instance that equals a new one. Sources compare by exact type and identifying fields,
 * rules by Guid alone.
 */
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers
{
    internal class AlarmSourceKeyHelper
    {
        /// <summary>
        /// Returns the first key equal under AlarmSourceEquals, or null when keys is empty or
        /// nothing matches.
        /// </summary>
        public static MarshalAlarmSourceBase GetKey(ICollection<MarshalAlarmSourceBase> keys, MarshalAlarmSourceBase source)
        {
            return keys.FirstOrDefault(key => AlarmSourceEquals(key, source));
        }

        /// <summary>
        /// Rules match on Guid only, so two rules with the same Guid count as the same key whatever
        /// their other fields hold.
        /// </summary>
        public static MarshalAlarmRule GetKey(IEnumerable<MarshalAlarmRule> keys, MarshalAlarmRule rule)
        {
            return keys.FirstOrDefault(key => key.Guid == rule.Guid);
        }

        public static bool AlarmSourceEquals(MarshalAlarmSourceBase source1, MarshalAlarmSourceBase source2)
        {
            // Exact runtime types must match, so a derived source never equals its base type; a
            // null on either side throws here.
            if (source1.GetType() != source2.GetType())
            {
                return false;
            }

            if (source1 is MarshalAlarmSourceDetection)
            {
                var detection1 = source1 as MarshalAlarmSourceDetection;
                var detection2 = source2 as MarshalAlarmSourceDetection;
                return detection1.GuidChannel == detection2.GuidChannel;
            }

            if (source1 is MarshalAlarmSourceExternal)
            {
                var external1 = source1 as MarshalAlarmSourceExternal;
                var external2 = source2 as MarshalAlarmSourceExternal;
                return external1.UserGuid == external2.UserGuid;
            }

            if (source1 is MarshalAlarmSourceInput)
            {
                var input1 = source1 as MarshalAlarmSourceInput;
                var input2 = source2 as MarshalAlarmSourceInput;
                // An input source is keyed by device plus input number, e.g. inputs 2 and 3 on one
                // device are different keys.
                return input1.DeviceGuid == input2.DeviceGuid && input1.AlarmInputNumber == input2.AlarmInputNumber;
            }

            // Any other source type throws, which also ends a GetKey search.
            throw new System.NotImplementedException();
        }
    }
}
