/*
 * Describes the RTSP vendor in serialized device data. Its Id comes from RtspId on the base class
 * rather than from MarshalVendors, and its schemes are fixed strings.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorRtsp : MarshalVendor
    {
        #region Constructors

        public MarshalVendorRtsp()
        {
        }
        #endregion

        public override int Id
        {
            get { return RtspId; }
        }
        public override string FileScheme
        {
            get { return "file.rtsp"; }
        }
        public override string StreamScheme
        {
            get { return "stream.rtsp"; }
        }
    }
}
