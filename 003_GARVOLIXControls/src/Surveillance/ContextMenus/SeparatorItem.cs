/*
 * Separator line in the context menu: CreateItem returns a ToolStripSeparator, and no formatting
 * or state wiring is added.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class SeparatorItem : BaseItem
    {
        public SeparatorItem(ICommand command, string caption, string hint, Image image)
            : base(command, caption, hint, image)
        {

        }

        protected override ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image)
        {
            return new ToolStripSeparator();
        }
    }
}
