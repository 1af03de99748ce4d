using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.UserControlBase
{
    /// <summary>
    /// Base of the controls that make up a dialog window's content (the folder browser): the
    /// dialog content base with the window's title and size.
    /// </summary>
    public abstract class DialogControlBase : GarvolixWindowDialogContentBase
    {
    }
}
