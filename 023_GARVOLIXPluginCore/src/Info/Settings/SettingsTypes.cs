using System;

namespace GARVOLIX.PluginCore.Info.Settings
{
    /// <summary>
    /// library used types
    /// </summary>
    public static class SettingsTypes
    {
        /// <summary>
        /// method encode  UUID - "45dcb0ee-a4b6-423b-8a89-0dda0f092dad"
        /// </summary>
        public static Guid EncodeSettings = new Guid("45dcb0ee-a4b6-423b-8a89-0dda0f092dad");
        /// <summary>
        /// method codec  UUID -  "82e710fa-e004-426c-b51f-b53722cccc25"
        /// </summary>
        public static Guid CodecSettings = new Guid("82e710fa-e004-426c-b51f-b53722cccc25");
        /// <summary>
        /// method account  UUID - "de985c27-d551-46dc-a4e7-caf8630427b7"
        /// </summary>
        public static Guid AccountSettings = new Guid("de985c27-d551-46dc-a4e7-caf8630427b7");
        /// <summary>
        /// method time  UUID - "acdfdad0-9ab3-4545-9508-899d6a78d30f"
        /// </summary>
        public static Guid TimeSettings = new Guid("acdfdad0-9ab3-4545-9508-899d6a78d30f");
        /// <summary>
        /// method maintenance  UUID - "67A7700A-3BDE-4E46-8C7D-DF50766907DA"
        /// </summary>
        public static Guid MaintenanceSettings = new Guid("67A7700A-3BDE-4E46-8C7D-DF50766907DA");
    }
}
