namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Bit rate control byte of <see cref="DhVideoencOpt.BitRateControl"/> (DH_CAPTURE_BRC_*).
    /// </summary>
    public enum DhBitRateControl : byte
    {
        /// <summary>
        /// Constant bit rate.
        /// </summary>
        CBR = 0,
        /// <summary>
        /// Variable bit rate.
        /// </summary>
        CVBR = 1,
        /// <summary>
        /// Variable bit rate with a cap.
        /// </summary>
        EVBR = 2
    }
}
