/*
 * Names frame-size codes as byte values: 33 consecutive codes from 0 to 32, plus CaptureSizeNr set
 * apart at 0xFF.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    /// <summary>
    /// Размерности кадра для устройств всем известной фирмы
    /// </summary>
    public enum DahuaImageSizes : byte
    {
        /// <summary>
        /// Because numbering starts at zero, default(DahuaImageSizes) equals CaptureSizeD1.
        /// </summary>
        CaptureSizeD1 = 0,
        CaptureSizeHd1 = 1,
        CaptureSizeBcif = 2,
        CaptureSizeCif = 3,
        CaptureSizeQcif = 4,
        CaptureSizeVga = 5,
        CaptureSizeQvga = 6,
        CaptureSizeSvcd = 7,
        CaptureSizeQqvga = 8,
        CaptureSizeSvga = 9,
        CaptureSizeXvga = 10,
        CaptureSizeWxga = 11,
        CaptureSizeSxga = 12,
        CaptureSizeWsxga = 13,
        CaptureSizeUxga = 14,
        CaptureSizeWuxga = 15,
        CaptureSizeLtf = 16,
        CaptureSize720 = 17,
        CaptureSize1080 = 18,
        CaptureSize1_3M = 19,
        CaptureSize_2M = 20,
        /// <summary>
        /// CaptureSize_5M (21) and CaptureSize5_0M (23) are distinct values despite their similar
        /// names.
        /// </summary>
        CaptureSize_5M = 21,
        CaptureSize_3M = 22,
        CaptureSize5_0M = 23,
        CaptureSize1_2M = 24,
        CaptureSize1408X1024 = 25,
        CaptureSize_8M = 26,
        CaptureSize2560X1920 = 27,
        CaptureSize960H = 28,
        CaptureSize960X720 = 29,
        CaptureSizeNhd = 30,
        CaptureSizeQnhd = 31,
        CaptureSizeQqnhd = 32,
        /// <summary>
        /// 0xFF is the largest byte value and lies outside the 0–32 run, so a range check over 0–32
        /// excludes it.
        /// </summary>
        CaptureSizeNr = 0xFF
    }
}
