/*
 * Exception for device operations that records the device address and port alongside the message.
 * It takes part in runtime serialization: GetObjectData writes both values under fixed key names
 * and the protected constructor reads them back, so the two must stay in step. Message appends the
 * address and port to the base message.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents errors encountered during operations on device.
    /// </summary>
    [Serializable]
    public class EntitiesDeviceException : EntitiesException
    {
        /// <summary>
        /// Key names shared by GetObjectData and the deserialization constructor; renaming one side
        /// breaks the round trip.
        /// </summary>
        private const string AddressVariableName = "_address";
        private const string PortNumberVariableName = "_portNumber";

        private readonly string _address;
        private readonly int _portNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitiesDeviceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="address">The address.</param>
        /// <param name="portNumber">The port number.</param>
        public EntitiesDeviceException(string message, string address, int portNumber)
            : base(message)
        {
            _address = address;
            _portNumber = portNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitiesDeviceException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        /// <param name="address">The address.</param>
        /// <param name="portNumber">The port number.</param>
        public EntitiesDeviceException(string message, Exception inner, string address, int portNumber)
            : base(message, inner)
        {
            _address = address;
            _portNumber = portNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntitiesDeviceException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        protected EntitiesDeviceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetString and GetInt32 throw SerializationException when a key is missing, so data
            // written without these values cannot be read back.
            _address = info.GetString(AddressVariableName);
            _portNumber = info.GetInt32(PortNumberVariableName);
        }

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(AddressVariableName, _address);
            info.AddValue(PortNumberVariableName, _portNumber);
            // The base call adds the inherited exception data after the two custom values.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get { return _address; }
        }

        /// <summary>
        /// Gets the port number.
        /// </summary>
        /// <value>The port number.</value>
        public int PortNumber
        {
            get { return _portNumber; }
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        /// <returns>The error message that explains the reason for the exception, or an empty string("").</returns>
        public override string Message
        {
            // Example: message "Login failed" with address "cam1" and port 8000 yields "Login
            // failed (cam1:8000)"; a null address formats as empty.
            get { return String.Format("{0} ({1}:{2})", base.Message, Address, PortNumber); }
        }
    }
}
