/*
 * Standard menu item built on a CustomToolStripItem, with optional check-box behaviour. When the
 * command state is a CheckboxCommandState, the check mark is copied from it at construction and
 * follows later state changes through a registered callback. After each Execute, it is read back
 * from the state once more.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class DefaultItem : BaseItem
    {
        public DefaultItem(ICommand command, string caption, string hint, Image image, bool isSetAutoWidth = false)
            : base(command, caption, hint, image)
        {
            FormatItem(_item, 300, 9.0f, FontStyle.Regular);
            // Check-box wiring only happens when the created item is a CustomToolStripItem, which
            // this class's CreateItem always returns.
            var item = _item as CustomToolStripItem;
            if (item != null)
            {
                item.IsSetAutoWidth = isSetAutoWidth;

                var checkboxState = command.State as CheckboxCommandState;
                if (checkboxState != null)
                {
                    // Sets the current value now; the callback below covers changes that come
                    // later.
                    item.Checked = checkboxState.IsChecked;
                    checkboxState.SetActionCheckedChanged(isChecked => item.Checked = isChecked);
                }
            }
        }

        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            return new CustomToolStripItem();
        }

        /// <summary>
        /// The base call runs the command first. The check mark is then refreshed only if sender is
        /// a ToolStripMenuItem whose Tag holds a BaseItem with a command in check-box state; any
        /// missing link leaves it unchanged.
        /// </summary>
        protected override void Execute(object sender)
        {
            base.Execute(sender);

            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                var baseItem = item.Tag as BaseItem;
                if (baseItem != null)
                {
                    var command = baseItem.Command;
                    if (command != null)
                    {
                        var checkboxState = command.State as CheckboxCommandState;
                        if (checkboxState != null)
                        {
                            // Read after base.Execute so the mark shows the state as left by the
                            // command.
                            item.Checked = checkboxState.IsChecked;
                        }
                    }
                }
            }
        }
    }
}
