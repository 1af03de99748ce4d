using GARVOLIX.Controls.TabControl.Tabs;

namespace GARVOLIX.Controls.TabControl.TabCommandControls
{
    /// <summary>
    /// The command panel a tree tab page shows under its filter (row 1).
    /// </summary>
    public interface ITabCommandControl : ITabCustomControl
    {
    }
}
