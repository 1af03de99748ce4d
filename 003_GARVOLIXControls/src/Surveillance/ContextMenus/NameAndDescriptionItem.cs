/*
 * Menu item that shows a name and a description, built on NameAndDescriptionToolTip instead of the
 * parent's CustomToolStripItem. It reuses ChangeNameItem's wiring for name, hint, glyph and
 * colour, fixes the size at 240 by 30 and adds a callback that pushes description changes to the
 * control. DisposeInternal disposes that control.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class NameAndDescriptionItem
        : ChangeNameItem
    {
        public NameAndDescriptionItem(ICommand command, string caption, string hint, Image image) 
            : base(command, caption, hint, image)
        {
            // Set after the base constructor's formatting, so this size wins over any set there.
            _item.Size = new Size(240, 30);

            var nameAndDescriptionToolTip = _item as NameAndDescriptionToolTip;
            if (nameAndDescriptionToolTip == null)
            {
                // Without the tooltip control there is nowhere to show a description, so no
                // callback is registered.
                return;
            }

            var state = command.State as NameAndDescriptionCommandState;
            if (state != null)
            {
                state.SetActionDescriptionChanged(description =>
                {
                    nameAndDescriptionToolTip.Description = description;
                });
            }
        }

        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            // The command state must be a NameAndDescriptionCommandState; any other state leaves
            // this null and the property reads below throw.
            var state = cbState as NameAndDescriptionCommandState;
            return new NameAndDescriptionToolTip(state.Name, state.Description, state.Hint, state.Glyph);
        }

        protected override void DisposeInternal()
        {
            var tooltip = _item as NameAndDescriptionToolTip;
            if (tooltip != null)
            {
                tooltip.Dispose();
            }
        }
    }
}
