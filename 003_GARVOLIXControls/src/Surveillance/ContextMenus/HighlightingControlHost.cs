/*
 * Hosts a WinForms control as a menu item and keeps its own Selected state, driven by mouse
 * tracking on both the owner strip and the hosted control tree. Selecting one host clears every
 * other host on the same strip, repaints the row through the owner's renderer and sets a
 * background bitmap in the highlight colours. Deselecting repaints the row and drops the bitmap.
 * OwnerChanged moves the strip hooks to the new owner. NameAndDescriptionToolTip builds a
 * two-label panel on this base, greys it when disabled, and on click raises the item click and
 * closes the menu.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Xpf.Editors.Helpers;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class HighlightingControlHost : ToolStripControlHost
    {
        /// <summary>
        /// Backs Selected; only SetSelection and ResetSelection change it.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// The strip whose events are hooked now. By the time OwnerChanged fires, Owner already
        /// points at the new strip, so this field is the only way to unhook the old one.
        /// </summary>
        private ToolStrip _hookedOwner;

        public override bool CanSelect
        {
            get
            {
                return true;
            }
        }

        public override bool Selected
        {
            get { return _isSelected; }
        }

        /// <summary>
        /// These events hide the inherited ToolStripItem events of the same name and are raised
        /// from the tracking handlers below.
        /// </summary>
        public event EventHandler MouseHover;
        public event EventHandler MouseLeave;

        public HighlightingControlHost(Control control)
            : base(control)
        {
            // The strip events are hooked when an owner is set, because Owner is still null while
            // the constructor runs.
            OwnerChanged += OnOwnerChanged;
        }

        /// <summary>
        /// The old strip is unhooked first so that repeated owner changes leave no handlers behind.
        /// A null owner leaves the host unhooked.
        /// </summary>
        void OnOwnerChanged(object sender, EventArgs e)
        {
            Unhook(_hookedOwner);

            _hookedOwner = Owner;
            if (Owner == null)
                return;

            Owner.MouseMove += Owner_MouseMove; ;
            Owner.MouseLeave += Owner_MouseLeave;

            var dropDown = Owner as ToolStripDropDown;
            if (dropDown != null)
                dropDown.Closed += Owner_Closed;
        }

        /// <summary>
        /// The host counts as hovered while the cursor is inside the hosted control or inside this
        /// item's computed row, which also covers the row's margins.
        /// </summary>
        private void Owner_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsOverControl() || IsOverItemControl())
            {
                SetSelection();
                RaiseMouseHover(e);
            }
            else
            {
                ResetSelection();
                if (!IsOverControl())
                    RaiseMouseLeave(e);
            }
         }
        /// <summary>
        /// In WinForms, moving onto a child control also raises MouseLeave on the parent, so the
        /// selection is cleared only when the cursor is not over the hosted control.
        /// </summary>
        private void Owner_MouseLeave(object sender, EventArgs e)
        {
            if (!IsOverControl())
            {
                ResetSelection();
                RaiseMouseLeave(e);
            }
        }

        /// <summary>
        /// Clears the highlight on close so that it does not show when the menu is opened again.
        /// </summary>
        void Owner_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            ResetSelection();
        }

        void Control_MouseEnter(object sender, EventArgs e)
        {
            SetSelection();
        }

        void Control_MouseHover(object sender, EventArgs e)
        {
            RaiseMouseHover(e);
        }

        /// <summary>
        /// Moving between nested controls, such as from a label to the panel, also raises
        /// MouseLeave, so the selection is kept while the cursor is still over the control or its
        /// row.
        /// </summary>
        void Control_MouseLeave(object sender, EventArgs e)
        {
            if (!IsOverControl() && !IsOverItemControl())
            {
                ResetSelection();
                RaiseMouseLeave(e);
            }
        }

        /// <summary>
        /// Walks the child controls present at call time; controls added later are not hooked.
        /// </summary>
        protected virtual void SubscribeEvents(Control control)
        {
            control.MouseEnter += Control_MouseEnter;
            control.MouseHover += Control_MouseHover;
            control.MouseLeave += Control_MouseLeave;

            foreach (Control c in control.Controls)
                SubscribeEvents(c);
        }

        protected virtual void UnsubscribeEvents(Control control)
        {
            control.MouseEnter -= Control_MouseEnter;
            control.MouseHover -= Control_MouseHover;
            control.MouseLeave -= Control_MouseLeave;

            foreach (Control c in control.Controls)
                UnsubscribeEvents(c);
        }

        /// <summary>
        /// The early return stops the bitmap from being rebuilt on every mouse move. The flag is
        /// set before the repaint so that the renderer reads Selected as true. The repaint disposes
        /// the old bitmap before the new one is assigned.
        /// </summary>
        protected void SetSelection()
        {
            if (_isSelected)
                return;

            _isSelected = true;

            DrawMenuItemBackground();

            BackgroundImage = BuildSelectedBackgroundBitmap();

            Owner.Items.OfType<HighlightingControlHost>().Where(item => item != this).ForEach(item => item.ResetSelection());
        }

        protected void ResetSelection()
        {
            if (!_isSelected)
                return;

            _isSelected = false;

            DrawMenuItemBackground();
        }

        /// <summary>
        /// Draws a 1 px line in the border colour at the top and fills the rest with the highlight
        /// colour. A disabled NameAndDescriptionToolTip gets null, so it shows no highlight. The
        /// colours come from the owner's renderer, read as a CustomMenuRenderer.
        /// </summary>
        Bitmap BuildSelectedBackgroundBitmap()
        {
            var me = this as NameAndDescriptionToolTip;
            if (me != null && !me.IsEnabled)
                return null;

            var renderer = Owner.Renderer as CustomMenuRenderer;

            ProfessionalColorTable colors = renderer.ColorTable;

            var backgroundBitmap = new Bitmap(Width, Height);

            using (Graphics graphics = Graphics.FromImage(backgroundBitmap))
            {
                using (var pen = new SolidBrush(colors.MenuItemBorder))
                    graphics.FillRectangle(pen, 0, 0, Width, 1);

                using (var brushe = new SolidBrush(colors.MenuItemSelectedGradientBegin))
                    graphics.FillRectangle(brushe, 0, 1, Width, Height);
            }

            return backgroundBitmap;
        }

        /// <summary>
        /// The renderer is called directly with a Graphics for the whole owner strip, which is why
        /// RenderControlBackground uses strip coordinates. Any current background bitmap is then
        /// disposed and cleared.
        /// </summary>
        void DrawMenuItemBackground()
        {
            using (Graphics graphics = Owner.CreateGraphics())
                Owner.Renderer.DrawMenuItemBackground(new ToolStripItemRenderEventArgs(graphics, this));

            if (BackgroundImage != null)
            {
                BackgroundImage.Dispose();
                BackgroundImage = null;
            }
        }

        bool IsOverControl()
        {
            return Control.ClientRectangle.Contains(Control.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Uses the same row hit test as CustomMenuRenderer: rows are stacked from y=0, and a 2 px
        /// band at each edge matches no row.
        /// </summary>
        bool IsOverItemControl()
        {
            Point point = Cursor.Position;
            Point clientPoint = Owner.PointToClient(point);

            bool result = Owner.ClientRectangle.Contains(clientPoint);

            if (result)
            {
                int top = 0, padding = 2;

                foreach (ToolStripItem item in Owner.Items)
                {
                    int prevTop = top;
                    top += item.Height + item.Padding.Top + item.Padding.Bottom + item.Margin.Top + item.Margin.Bottom;
                    if (prevTop + padding <= clientPoint.Y && clientPoint.Y <= top - padding)
                        return item.Equals(this);
                }
            }

            return false;
        }

        private void RaiseMouseLeave(EventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        private void RaiseMouseHover(EventArgs e)
        {
            if (MouseHover != null)
                MouseHover(this, e);
        }

        /// <summary>
        /// The control tree, OwnerChanged and the current owner's strip events are all unhooked
        /// before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnsubscribeEvents(Control);
            OwnerChanged -= OnOwnerChanged;

            Unhook(Owner);

            base.Dispose(disposing);
        }

        private void Unhook(ToolStrip owner)
        {
            if (owner == null)
                return;

            owner.MouseMove -= Owner_MouseMove;
            owner.MouseLeave -= Owner_MouseLeave;

            var dropDown = owner as ToolStripDropDown;
            if (dropDown != null)
                dropDown.Closed -= Owner_Closed;
        }
    }

    /// <summary>
    /// Shows the caption docked left and the description docked right on a transparent panel.
    /// IsEnabled starts false, so until Enabled is set to true, clicks are ignored and no highlight
    /// bitmap is built.
    /// </summary>
    public class NameAndDescriptionToolTip : HighlightingControlHost
    {
        private readonly Label _label;
        private readonly Label _description;
        private bool _isEnabled = false;
        public bool IsEnabled {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }


        public override String Text
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public String Description
        {
            get { return _description.Text; }
            set { _description.Text = value; }
        }


        public NameAndDescriptionToolTip(string caption, string description, string hint, Image image)
            : base(new Panel() { BackColor = Color.Transparent })
        {
            _label = CreateLabel(caption);
            _label.Dock = DockStyle.Left;

            _description = CreateLabel(description);
            _description.Dock = DockStyle.Right;

            Control.Controls.Add(_label);
            Control.Controls.Add(_description);

            ToolTipText = hint;
            Image = image;

            // Subscribing after both labels have been added lets the recursion hook Click and the
            // mouse events on the panel and on both labels.
            SubscribeEvents(Control);
        }


        /// <summary>
        /// base.OnClick raises the item's Click; after that the owning menu is closed.
        /// </summary>
        void Control_Click(object sender, EventArgs e)
        {
            if (!IsEnabled)
                return;

            base.OnClick(e);

            ((ContextMenuStrip)Owner).Close();
        }

        Label CreateLabel(String text)
        {
            return new Label()
            {
                Text = text,
                TextAlign = ContentAlignment.MiddleLeft,
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft,
                BackColor = Color.Transparent,
                AutoSize = true,
                Padding = new Padding(0, 5, 0, 0)
            };
        }

        protected override void SubscribeEvents(Control control)
        {
            if (control == null)
                return;

            control.Click += Control_Click;

            base.SubscribeEvents(control);
        }

        protected override void UnsubscribeEvents(Control control)
        {
            if (control == null)
                return;

            control.Click -= Control_Click;

            base.UnsubscribeEvents(control);
        }

        /// <summary>
        /// The setter leaves base.Enabled unchanged. The disabled state lives in IsEnabled and in
        /// the grey label colours, and the click handler and renderer check IsEnabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                _label.ForeColor = (value) ? SystemColors.ControlText : SystemColors.GrayText;
                _description.ForeColor = (value) ? SystemColors.ControlText : SystemColors.GrayText;
                IsEnabled = value;
                Invalidate();
            }
        }
    }
}
