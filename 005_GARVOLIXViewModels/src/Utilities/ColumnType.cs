/*
 * Column kinds stored in one byte. Members take implicit values in declaration order, from Default
 * = 0 up to Custom = 11, so inserting a member shifts every later value.
 */
using DevExpress.Xpf.Grid;

namespace GARVOLIX.ViewModels.Utilities
{
    /// <summary>
    /// Тип колонки
    /// </summary>
    public enum ColumnType : byte
    {
        Default,
        Combo,
        CheckBox,
        SpinEdit,
        Date,
        Time,
        Integer,
        Percent,
        Button,
        ComboBoxEdit,
        AlarmRuleMode,
        Custom
    }
}
