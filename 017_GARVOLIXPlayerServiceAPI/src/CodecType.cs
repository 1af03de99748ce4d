namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Vendor-agnostic codec types.
    /// </summary>
    public enum CodecType
    {
        /// <summary>
        /// Unknown is first, so it is the default value (0) for uninitialized fields.
        /// </summary>
        Unknown,
        /// <summary>
        /// Also known as M-JPEG.
        /// </summary>
        MJPEG,
        /// <summary>
        /// Members are numbered implicitly; inserting or reordering changes the values sent over
        /// the wire.
        /// </summary>
        H263,
        /// <summary>
        /// Also known as AVC.
        /// </summary>
        H264,
        /// <summary>
        /// Also known as HEVC.
        /// </summary>
        H265
    }
}
