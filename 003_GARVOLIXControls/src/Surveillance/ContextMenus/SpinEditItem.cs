/*
 * Menu item holding a numeric spin editor bound both ways to a SpinEditCommandState. CreateItem
 * builds a SpinEditToolTip from the state's value, maximum and setter callback. It then stores the
 * control's SetValue in the state, so state changes reach the control without being echoed back
 * through the setter.
 */
using System.Windows.Forms;
using System.Drawing;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class SpinEditItem : BaseItem
    {
        public SpinEditItem(ICommand command, string caption, string hint, Image image)
            : base(command, caption, hint, image)
        {
          
        }

        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            // Requires a SpinEditCommandState; any other state leaves this null and the next line
            // throws.
            var state = cbState as SpinEditCommandState;

            var control = new SpinEditToolTip(caption, state.Value, state.MaxValue, state.OnSetValueChangedAction);
            state.OnGetValueChangedAction = control.SetValue;
            return control;
        }

        protected override void DisposeInternal()
        {
            // Disposing the control also detaches its event handlers.
            var tooltip = _item as SpinEditToolTip;
            if (tooltip != null)
            {
                tooltip.Dispose();
            }
        }
    }
}
