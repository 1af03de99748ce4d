/*
 * Adapts a client concrete event type to the checkable EventVm tree, reading Id and Name from the
 * wrapped object on every access.
 */
using GARVOLIX.Client;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using System;

namespace GARVOLIX.ViewModels.SystemLog
{
    public class EventConcreteTypeVm : EventVm
    {
        private readonly clEventConcreteType _eventConcreteType;

        public override Guid Id
        {
            get { return _eventConcreteType.Guid; }
        }

        public override string Name
        {
            get { return _eventConcreteType.Name; }
        }

        /// <summary>
        /// Only the wrapped object is set here. The tree links Parent and Children are left for the
        /// code that builds the tree.
        /// </summary>
        public EventConcreteTypeVm(clEventConcreteType eventConcreteType)
        {
            _eventConcreteType = eventConcreteType;
        }
    }
}
