using GARVOLIX.Controls.TabControl.Tabs;

namespace GARVOLIX.Controls.FilterControl
{
    /// <summary>
    /// The filter panel a tree tab page shows above its tree (row 0).
    /// </summary>
    public interface IFilterControl : ITabCustomControl
    {
    }
}
