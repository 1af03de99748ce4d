/*
 * Holds TriggerRecordHelper entries in one shared registry, reached through the static Instance
 * and looked up by trigger Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers
{
    internal class TriggerRecordHelperInstance
    {
        public static readonly TriggerRecordHelperInstance Instance = new TriggerRecordHelperInstance();

        private List<TriggerRecordHelper> _collection = new List<TriggerRecordHelper>();

        /// <summary>
        /// Private constructor, so Instance is the only registry.
        /// </summary>
        private TriggerRecordHelperInstance()
        {
        }

        public void AddTriggerRecordHelper(TriggerRecordHelper helper)
        {
            _collection.Add(helper);
        }

        public void RemoveTriggerRecordHelper(TriggerRecordHelper helper)
        {
            // List.Remove drops only the first reference equal to helper and does nothing if it is
            // absent.
            _collection.Remove(helper);
        }

        /// <summary>
        /// Returns the first helper whose TriggerGuid matches, or null when none does.
        /// </summary>
        public TriggerRecordHelper Get(Guid triggerRecordTaskGuid)
        {
            return _collection.FirstOrDefault(t => t.TriggerGuid == triggerRecordTaskGuid);
        }
    }
}
