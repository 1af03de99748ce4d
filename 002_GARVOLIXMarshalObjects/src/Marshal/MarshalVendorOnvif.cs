/*
 * Describes the Onvif vendor in serialized device data. Its Id is the Onvif member of
 * MarshalVendors, and its file and stream schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorOnvif : MarshalVendor
    {
        #region Constructors

        public MarshalVendorOnvif()
        {
        }
        #endregion

        public override int Id
        {
            get { return (int)MarshalVendors.Onvif; }
        }
        public override string FileScheme
        {
            get { return "file.onvif"; }
        }
        public override string StreamScheme
        {
            get { return "stream.onvif"; }
        }
    }
}
