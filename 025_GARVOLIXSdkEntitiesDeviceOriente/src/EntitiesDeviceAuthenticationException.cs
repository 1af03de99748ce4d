/*
 * Carries the message, the inner exception and the device's address and port, all handed on to
 * EntitiesDeviceException. The protected constructor restores an instance from serialized data,
 * and its LinkDemand requires callers to hold the serialization formatter permission.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// The device answered but refused the user name or password.
    /// </summary>
    [Serializable]
    public class EntitiesDeviceAuthenticationException : EntitiesDeviceException
    {
        public EntitiesDeviceAuthenticationException(string message, Exception inner, string address, int portNumber)
            : base(message, inner, address, portNumber)
        {
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        protected EntitiesDeviceAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
