/*
 * Event that carries a schedule object stamped with the local time at which it was created. The
 * schedule and the date are written before the base data, and DeserializeInternal reads them back
 * in the same order.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
	public class ScheduleChanged : EventDataBase
	{
        public const string ID = "ScheduleChanged";

        public MarshalSchedule Schedule;
        public DateTime Date;

        public ScheduleChanged(MarshalSchedule schedule)
            : base(ID)
        {
            this.Schedule = schedule;
            this.Date = DateTime.Now;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
			bw.WriteObject(Schedule);
			// The date follows the schedule, matching the read order in DeserializeInternal.
			bw.Write(Date);

            base.SerializeInternal(bw);
        }

        protected ScheduleChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Schedule = br.ReadObject<MarshalSchedule>();
            Date = br.ReadDateTime();

            base.DeserializeInternal(br);
        }
	}
}
