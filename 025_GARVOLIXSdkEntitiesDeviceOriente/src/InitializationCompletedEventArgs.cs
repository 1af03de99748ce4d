/*
 * Event data for a finished initialization, carrying only whether it succeeded.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class InitializationCompletedEventArgs : EventArgs
    {
        private readonly bool _isSuccessfull;

        public InitializationCompletedEventArgs(bool isSuccessfull)
        {
            _isSuccessfull = isSuccessfull;
        }

        public bool IsSuccessfull
        {
            get { return _isSuccessfull; }
        }
    }
}
