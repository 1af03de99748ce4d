/*
 * GetSource casts an alarm source to a requested subtype and throws NotImplementedException when
 * the source is null or of another type.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Helpers
{
    public static class MarshalAlarmHelper
    {
        public static T GetSource<T>(this MarshalAlarmSourceBase source)
            where T : MarshalAlarmSourceBase
        {
            var tSource = source as T;
            if (tSource == null)
            {
                throw new NotImplementedException();
            }

            return tSource;
        }
    }
}
