/*
 * Pairs a trigger's Guid with the System.Timers.Timer kept for it.
 */
using System;
using System.Timers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers
{
    internal class TriggerRecordHelper
    {
        public Guid TriggerGuid;
        public Timer Timer;
    }
}
