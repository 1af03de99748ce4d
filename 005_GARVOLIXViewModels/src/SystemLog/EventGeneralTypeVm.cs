/*
 * Adapts a client general event type to the checkable EventVm tree, reading Id and Name from the
 * wrapped object on every access.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using System;

namespace GARVOLIX.ViewModels.SystemLog
{
    public class EventGeneralTypeVm : EventVm
    {
        private readonly clEventGeneralType _eventGeneralType;

        public override Guid Id
        {
            get { return _eventGeneralType.Guid; }
        }

        public override string Name
        {
            get { return _eventGeneralType.Name; }
        }

        /// <summary>
        /// Only the wrapped object is set here. The tree links Parent and Children are left for the
        /// code that builds the tree.
        /// </summary>
        public EventGeneralTypeVm(clEventGeneralType eventGeneralType)
        {
            _eventGeneralType = eventGeneralType;
        }
    }
}
