using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal
{
    /// <summary>
    /// The maker of a device, with the URI schemes its recorded files and live streams are opened
    /// under. The known vendors are the static instances; an id read from the database or sent by
    /// a plugin turns into one of them through the explicit cast from int. Two vendors are equal
    /// when their ids are, so copies that came over the wire compare equal to the instances here.
    /// Each vendor class must be listed here as a KnownType to be accepted where this base type is
    /// declared.
    /// </summary>
    [Serializable]
    [KnownType(typeof(MarshalVendorUnknown))]
    [KnownType(typeof(MarshalVendorDahua))]
    [KnownType(typeof(MarshalVendorHikVision))]
    [KnownType(typeof(MarshalVendorSunell))]
    [KnownType(typeof(MarshalVendorXm))]
    [KnownType(typeof(MarshalVendorOnvif))]
    [KnownType(typeof(MarshalVendorRtsp))]
    [KnownType(typeof(MarshalVendorUndefined))]
    public abstract class MarshalVendor
    {
        #region Constants

        /// <summary>
        /// Ids of the vendors that have no entry in <see cref="MarshalVendors"/>.
        /// </summary>
        public const int RtspId = 6;
        public const int UndefinedId = 7;

        #endregion

        #region Static instances

        public static readonly MarshalVendor Unknown = new MarshalVendorUnknown();
        public static readonly MarshalVendor Dahua = new MarshalVendorDahua();
        public static readonly MarshalVendor HikVision = new MarshalVendorHikVision();
        public static readonly MarshalVendor Sunell = new MarshalVendorSunell();
        public static readonly MarshalVendor Xm = new MarshalVendorXm();
        public static readonly MarshalVendor Onvif = new MarshalVendorOnvif();
        public static readonly MarshalVendor Rtsp = new MarshalVendorRtsp();

        /// <summary>
        /// A device added by hand whose vendor the server has not found out yet.
        /// </summary>
        public static readonly MarshalVendor Undefined = new MarshalVendorUndefined();

        private static readonly MarshalVendor[] All = { Unknown, Dahua, HikVision, Sunell, Xm, Onvif, Rtsp, Undefined };

        #endregion

        #region Properties

        public abstract int Id { get; }

        public abstract string FileScheme { get; }

        public abstract string StreamScheme { get; }

        #endregion

        #region Operators

        /// <summary>
        /// An id no vendor has gives <see cref="Unknown"/>.
        /// </summary>
        public static explicit operator MarshalVendor(int id)
        {
            foreach (var vendor in All)
            {
                if (vendor.Id == id)
                {
                    return vendor;
                }
            }
            return Unknown;
        }

        public static bool operator ==(MarshalVendor left, MarshalVendor right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }
            return left.Id == right.Id;
        }

        public static bool operator !=(MarshalVendor left, MarshalVendor right)
        {
            return !(left == right);
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            return this == obj as MarshalVendor;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override string ToString()
        {
            return GetType().Name.Replace("MarshalVendor", string.Empty);
        }

        #endregion
    }
}
