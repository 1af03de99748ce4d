/*
 * Converts between StreamTypes and raw uint codes and supplies full and short display titles from
 * resources. The casts don't check the value, so a code with no named member still becomes a
 * StreamTypes value. The title methods then fall back to the enum's ToString, which prints such a
 * value as its number. Auto has no resource title either and prints as its member name.
 */
using GARVOLIX.MarshalObjects.Marshal;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public static class StreamTypesExtensions
    {
        /// <summary>
        /// Any uint is accepted: 0xF0000001 gives ExtraStream1, and 5 gives an unnamed value that
        /// ToString prints as 5.
        /// </summary>
        public static StreamTypes ToStreamType(this uint streamTypeCode)
        {
            return (StreamTypes)streamTypeCode;
        }

        public static uint ToUInt(this StreamTypes enumValue)
        {
            return (uint)enumValue;
        }

        public static string GetTitleString(this StreamTypes enumValue)
        {
            switch (enumValue)
            {
                case StreamTypes.MainStream:
                    return Resources.MainStreamTitle;
                case StreamTypes.ExtraStream1:
                    return Resources.ExtraStream1Title;
                case StreamTypes.ExtraStream2:
                    return Resources.ExtraStream2Title;
                case StreamTypes.ExtraStream3:
                    return Resources.ExtraStream3Title;
                case StreamTypes.JpgSnapshot:
                    return Resources.JpgSnapshotTitle;
                default:
                    return enumValue.ToString();
            }
        }

        public static string GetShortTitleString(this StreamTypes enumValue)
        {
            switch (enumValue)
            {
                case StreamTypes.MainStream:
                    return Resources.MainStreamShortTitle;
                case StreamTypes.ExtraStream1:
                    return Resources.ExtraStream1ShortTitle;
                case StreamTypes.ExtraStream2:
                    return Resources.ExtraStream2ShortTitle;
                case StreamTypes.ExtraStream3:
                    return Resources.ExtraStream3ShortTitle;
                case StreamTypes.JpgSnapshot:
                    return Resources.JpgSnapshotShortTitle;
                default:
                    return enumValue.ToString();
            }
        }
    }
}
