/*
 * Menu item whose text, hint, image and fore colour follow a NameCommandState. The constructor
 * formats the item and passes the auto-width flag to the CustomToolStripItem returned by
 * CreateItem. It then registers callbacks on the state, so later changes to name, hint, glyph or
 * colour are written straight to the item and to its tooltip helper.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class ChangeNameItem : BaseItem
    {
        public ChangeNameItem(ICommand command, string caption, string hint, Image image, bool isSetAutoWidth = false)
            :base(command, caption, hint, image)
        {
            FormatItem(_item, 300, 9.0f, FontStyle.Regular);

            // A subclass's CreateItem may return another type, in which case the auto-width flag
            // is not applied.
            var customToolStripItem = _item as CustomToolStripItem;
            if (customToolStripItem != null)
            {
                customToolStripItem.IsSetAutoWidth = isSetAutoWidth;
            }

            var state = command.State as NameCommandState;
            if (state != null)
            {
                // Each callback captures this item, so the state keeps updating it for as long as
                // it holds these actions.
                state.SetActionNameChanged(name => { _item.Text = name; });
                state.SetActionHintChanged(hintText => { _toolTipHelper.HintText = hintText; });
                state.SetActionGlyphChanged(icon => { _item.Image = icon; });
                state.SetActionForeColorChanged(color => { _item.ForeColor = color; });
            }
        }

        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            return new CustomToolStripItem();
        }
    }
}
