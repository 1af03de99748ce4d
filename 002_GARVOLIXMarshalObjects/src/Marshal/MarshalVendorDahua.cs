/*
 * Describes the Dahua vendor in serialized device data. Its Id is the Dahua member of
 * MarshalVendors, and its file and stream schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorDahua : MarshalVendor
    {
        #region Constructors

        public MarshalVendorDahua()
        {
        }
        #endregion

        public override int Id
        {
            get { return (int)MarshalVendors.Dahua; }
        }
        public override string FileScheme
        {
            get { return "file.dahua"; }
        }
        public override string StreamScheme
        {
            get { return "stream.dahua"; }
        }
    }
}
