/*
 * Extension method that runs a handler only when an event is of the requested type, optionally
 * through the UI dispatcher helper.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events
{
    #region Using directives

    using System;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

    #endregion


    public static class ConsumeEventExtension
    {
        public static void Consume<T>(this EventDataBase eventData, Action<T> func, bool onUiThread = false) where T : EventDataBase
        {
            var data = eventData as T;

            // An event of another type, or a null event, is ignored and the handler is not called.
            if (data == null)
            {
                return;
            }

            if (onUiThread)
            {
                GARVOLIX.Utils.DispatcherHelper.CheckBeginInvokeOnUI(() => func(data), false);
            }
            else
            {
                func(data);
            }
        }
    }
}
