using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices
{
    /// <summary>
    /// Result of one add-device attempt, keyed by address and port for duplicate checks.
    /// </summary>
    public class AddingDevice
    {
        #region Properties

        public String Ip { get; private set; }
        public Int32 Port { get; private set; }
        public Boolean Result { get; private set; }
        public String Comment { get; private set; }
        public Boolean IsClient { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="ip">Ip</param>
        /// <param name="port">Порт</param>
        /// <param name="result">Результат добавления</param>
        /// <param name="comment">Описание результата добавления</param>
        public AddingDevice(String ip, Int32 port, Boolean result, String comment, Boolean isClient = false)
        {
            Ip = ip;
            Port = port;
            Result = result;
            Comment = comment;
            IsClient = isClient;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Проверка устройства на равенство.Необходимо для проверки, не дублируется ли устройство.
        /// </summary>
        public Boolean Equals(MarshalDevice device)
        {
            // A device registered by domain name is compared by that name; otherwise its IP is
            // used, so Ip here may hold either.
            var cur = string.IsNullOrEmpty(device.DomainName) ? device.Ip : device.DomainName;
            return string.Equals(Ip, cur) && Port == device.Port;
        }

        #endregion
        #region IEquatable<AddingDevice> Members

        /// <summary>
        /// Equality ignores Result, Comment and IsClient, so two attempts on the same address and
        /// port count as the same device.
        /// </summary>
        public bool Equals(AddingDevice other)
        {
            return string.Equals(Ip, other.Ip) && Port == other.Port;
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match is required, so a subclass instance never equals a base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((AddingDevice)obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same fields as Equals so equal instances hash alike; unchecked lets the
                // multiply wrap instead of throwing.
                return ((Ip != null ? Ip.GetHashCode() : 0) * 397) ^ Port;
            }
        }

        #endregion
    }
}
