/*
 * Describes the Sunell vendor in serialized device data. Its Id is the Sunell member of
 * MarshalVendors, and its file and stream schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorSunell : MarshalVendor
    {
        #region Constructors

        public MarshalVendorSunell()
        {
        }
        #endregion

        public override int Id
        {
            get { return (int)MarshalVendors.Sunell; }
        }
        public override string FileScheme
        {
            get { return "file.sunell"; }
        }
        public override string StreamScheme
        {
            get { return "stream.sunell"; }
        }
    }
}
