/*
 * Describes the undefined vendor in serialized device data. Its Id comes from UndefinedId on the
 * base class rather than from MarshalVendors, and its schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorUndefined : MarshalVendor
    {
        #region Constructors

        public MarshalVendorUndefined()
        {
        }
        #endregion

        public override int Id
        {
            get { return UndefinedId; }
        }
        public override string FileScheme
        {
            get { return "file.undefined"; }
        }
        public override string StreamScheme
        {
            get { return "stream.undefined"; }
        }
    }
}
