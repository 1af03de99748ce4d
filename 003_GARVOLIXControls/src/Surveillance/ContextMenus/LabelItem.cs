/*
 * Caption row in the surveillance context menu built on a ToolStripLabel, formatted 230 wide with
 * 8 pt bold text, unlike the 300-wide, 9 pt regular items.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class LabelItem : BaseItem
    {
        public LabelItem(ICommand command, string caption, string hint, Image image)
            : base(command, caption, hint, image)
        {
            FormatItem(_item, 230, 8.0f, FontStyle.Bold);
            _item.TextAlign = ContentAlignment.MiddleLeft; // для того чтобы высота тулстрипа была как у ToolStripMenuItem
        }

        /// <summary>
        /// Returns a plain label whatever the command state.
        /// </summary>
        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            return new ToolStripLabel();
        }
    }
}
