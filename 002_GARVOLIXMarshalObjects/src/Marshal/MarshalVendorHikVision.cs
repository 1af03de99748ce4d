/*
 * Describes the HikVision vendor in serialized device data. Its Id is the HikVision member of
 * MarshalVendors, and its file and stream schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorHikVision : MarshalVendor
    {
        #region Constructors

        public MarshalVendorHikVision()
        {
        }
        #endregion

        public override int Id
        {
            get { return (int)MarshalVendors.HikVision; }
        }
        public override string FileScheme
        {
            get { return "file.hikvision"; }
        }
        public override string StreamScheme
        {
            get { return "stream.hikvision"; }
        }
    }
}
