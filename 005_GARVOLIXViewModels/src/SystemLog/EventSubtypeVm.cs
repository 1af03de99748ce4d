/*
 * Adapts a client event subtype to the checkable EventVm tree, reading Id and Name from the
 * wrapped object on every access.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using System;

namespace GARVOLIX.ViewModels.SystemLog
{
    public class EventSubtypeVm : EventVm
    {
        private readonly clEventSubtype _eventSubtype;

        public override Guid Id
        {
            get { return _eventSubtype.Guid; }
        }

        public override string Name
        {
            get { return _eventSubtype.Name; }
        }

        /// <summary>
        /// Only the wrapped object is set here. Parent and Children are linked afterwards by the
        /// tree builder.
        /// </summary>
        public EventSubtypeVm(clEventSubtype eventSubtype)
        {
            _eventSubtype = eventSubtype;
        }
    }
}
