/*
 * Describes the unknown vendor in serialized device data. Its Id is the Unknown member of
 * MarshalVendors, and its file and stream schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorUnknown : MarshalVendor
    {
        #region Constructors

        public MarshalVendorUnknown()
        {
        }
        #endregion

        public override int Id
        {
            get { return (int)MarshalVendors.Unknown; }
        }
        public override string FileScheme
        {
            get { return "file.unknown"; }
        }
        public override string StreamScheme
        {
            get { return "stream.unknown"; }
        }
    }
}
