namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    /// <summary>
    /// Состояние отметки НОДА
    /// </summary>
    public enum CheckedStatus
    {
        /// <summary>
        /// Checked is 0, so a default value of this enum means Checked.
        /// </summary>
        Checked = 0,
        Unchecked = 1
    }
}
