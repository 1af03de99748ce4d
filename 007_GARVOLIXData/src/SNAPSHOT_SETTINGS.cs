/*
 * Plain mutable data holder with an integer ID, a GUID string, and paired _CNT and _ITVL integers
 * for ARCH, DEV and LIVE.
 */
namespace GARVOLIX.Data
{
    public class SNAPSHOT_SETTINGS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        /// <summary>
        /// The setters accept any int value, including zero or negatives, because none of them
        /// check ranges.
        /// </summary>
        public int ARCH_SNAP_CNT { get; set; }
        public int ARCH_SNAP_ITVL { get; set; }
        public int DEV_SNAP_CNT { get; set; }
        public int DEV_SNAP_ITVL { get; set; }
        public int LIVE_SNAP_CNT { get; set; }
        public int LIVE_SNAP_ITVL { get; set; }
    }
}
