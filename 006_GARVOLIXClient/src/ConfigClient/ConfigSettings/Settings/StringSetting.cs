using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings
{
    /// <summary>
    /// A custom setting whose value is plain text (for example an option offered for a text setting).
    /// </summary>
    public class StringSetting : CustomSetting<string>
    {
        public StringSetting(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }
    }
}
