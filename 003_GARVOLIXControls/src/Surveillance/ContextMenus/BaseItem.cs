/*
 * Wraps a menu command in a WinForms ToolStripItem: the derived class builds the concrete item
 * through CreateItem, and the constructor then sets its text, image, colour and enabled state and
 * hooks its Click. A click finds the owning BaseItem through the item's Tag and runs its command
 * through CommandExecutor. The hint is shown by a separate ToolTipHelper, not by the item's own
 * tooltip, and Dispose unhooks the click, disposes the helper and then the item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    abstract public class BaseItem : IDisposable
    {
        protected readonly ToolStripItem _item;
        protected readonly ToolTipHelper _toolTipHelper;

        /// <summary>
        /// Called from the base constructor before any derived constructor body runs, so an
        /// override can rely only on its arguments, not on fields of the derived class.
        /// </summary>
        protected abstract ToolStripItem CreateItem(CommandState cbState, string caption, string hint, Image image);

        public ToolStripItem Item
        {
            get
            {
                return _item;
            }
        }

        public ICommand Command { get; private set; }

        protected BaseItem(ICommand command, string caption, string hint, Image image)
        {
            Command = command;

            _item = CreateItem(command.State, caption, hint, image);
            // The built-in tooltip is cleared so that only the ToolTipHelper created below shows
            // the hint.
            _item.ToolTipText = "";
            _item.Tag = this;

            // CanExecute is read only once here, so a later change in the command's state is not
            // reflected unless something else updates Enabled.
            _item.Enabled = command.CanExecute();
            _item.Image = image;

            _item.Text = caption;
            _item.ForeColor = Color.FromArgb(51, 51, 51);
            _item.TextImageRelation = TextImageRelation.Overlay;

            _item.Click += _item_Click;
            _toolTipHelper = new ToolTipHelper(_item, hint);
        }

        void _item_Click(object sender, EventArgs e)
        {
            Execute(sender);
        }

        public void HideTooltip()
        {
            _toolTipHelper.Hide();
        }

        /// <summary>
        /// With AutoSize off the item keeps a fixed height of 30, for example 300 by 30 with the
        /// defaults.
        /// </summary>
        protected void FormatItem(ToolStripItem item, int width = 300, float size = 9, System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular)
        {
            item.Font = new System.Drawing.Font("Helvetica", size, fontStyle);
            item.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            item.AutoSize = false;
            item.Size = new Size(width, 30);
        }

        /// <summary>
        /// The BaseItem is found through the sender's Tag rather than through this. A sender that
        /// is not a ToolStripItem, or whose Tag holds no BaseItem, does nothing.
        /// </summary>
        virtual protected void Execute(object sender)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
            {
                var me = item.Tag as BaseItem;
                if (me != null)
                {
                    CommandExecutor.Execute(me.Command);
                }
            }
        }

        virtual protected void DisposeInternal()
        {
            _item.Dispose();
        }

        /// <summary>
        /// The click is unhooked first, then the helper is disposed, and DisposeInternal, which by
        /// default disposes the item itself, runs last.
        /// </summary>
        public void Dispose()
        {
            _item.Click -= _item_Click;
            _toolTipHelper.Dispose();

            DisposeInternal();
        }
    }
}
