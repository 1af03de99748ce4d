namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    /// <summary>
    /// Наименования тем оформления
    /// </summary>
    public enum ThemesNames
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no theme.
        /// </summary>
        Generic = 1,
        LightGray = 2,
        Custom = 3
    }
}
