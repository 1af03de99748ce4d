/*
 * Exception subclass with the standard message, message-with-inner and serialization constructors;
 * the Serializable attribute and the protected constructor let instances be serialized and
 * rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Base of the exceptions the device entities throw.
    /// </summary>
    [Serializable]
    public class EntitiesException : Exception
    {
        public EntitiesException(string message)
            : base(message)
        {
        }

        public EntitiesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected EntitiesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
