/*
 * Exception raised when no device is found at a given address and port. Its public constructors
 * pass a fixed message, the address and the port number to the base device exception. The
 * protected constructor rebuilds the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    [Serializable]
    public class EntitiesDeviceNotExistException : EntitiesDeviceException
    {
        #region Константы

        private const String ExceptionTextMessage = "Устройство не найдено";

        #endregion

        #region Конструкторы

        public EntitiesDeviceNotExistException(String address, Int32 portNumber)
            : base(ExceptionTextMessage, address, portNumber)
        {
        }

        public EntitiesDeviceNotExistException(Exception inner, String address, Int32 portNumber)
            : base(ExceptionTextMessage, inner, address, portNumber)
        {
        }

        /// <summary>
        /// This constructor is needed so the [Serializable] type can be rebuilt during
        /// deserialization. It passes everything to the base constructor and adds no fields of its
        /// own.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        protected EntitiesDeviceNotExistException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
