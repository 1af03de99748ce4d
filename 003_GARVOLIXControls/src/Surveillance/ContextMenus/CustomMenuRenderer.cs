/*
 * Paints the surveillance context menus with a professional renderer whose colour table takes the
 * selected-item fill and border from WinformStyleHelper. An unselected plain item gets a gradient
 * icon strip 23 px wide and a flat fill, and a selected one gets a bordered highlight.
 * HighlightingControlHost rows use the same scheme in the owner strip's coordinates, and images of
 * NameAndDescriptionToolTip items are drawn by hand into the image margin. When a hosted-control
 * row is painted, every open submenu is hidden. A leaf item that reports Selected while the cursor
 * is not over its row is unselected through a non-public ToolStripItem method.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpf.Editors.Helpers;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class CustomMenuRenderer : ToolStripProfessionalRenderer
    {
        private class MyColors : ProfessionalColorTable
        {
            public override Color MenuItemSelectedGradientBegin
            {
                get { return GARVOLIX.Controls.Surveillance.Helpers.WinformStyleHelper.MenuItemHighlightBackgroundColor; }
            }
            public override Color MenuItemBorder
            {
                get
                {
                    return GARVOLIX.Controls.Surveillance.Helpers.WinformStyleHelper.ItemBorderColor;
                }
            }



        }

        /// <summary>
        /// Width in pixels of the gradient strip at the left of each unselected row; the content
        /// fill starts right after it.
        /// </summary>
        private const int iconsStripWidth = 23;

        public CustomMenuRenderer()
            : base(new MyColors())
        {
        }

        /// <summary>
        /// Disabled items get no background at all, and neither does a NameAndDescriptionToolTip
        /// whose IsEnabled is false.
        /// </summary>
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (!e.Item.Enabled)
                return;

            if (e.Item is HighlightingControlHost)
            {
                var me = e.Item as NameAndDescriptionToolTip;
                if (me != null && !me.IsEnabled)
                    return;
                RenderControlBackground(e.ToolStrip.Items, e.Item, e.Graphics);
                // Any menu item that has a submenu gets HideDropDown, so no submenu stays open
                // while a hosted-control row is being painted.
                e.ToolStrip.Items.OfType<ToolStripMenuItem>().Where(item => item.HasDropDownItems).ForEach(item => item.HideDropDown());
            }
            else
            {
                // A plain item can still be Selected after the cursor has left its computed row,
                // for example onto a hosted control. Only items without submenus are unselected
                // then, so a parent item keeps its submenu.
                if (e.Item.Selected && !IsOverItemControl(e.Item, e.ToolStrip.Items))
                {
                    var menuItem = e.Item as ToolStripMenuItem;
                    if (menuItem != null && !menuItem.HasDropDownItems)
                    {
                        // Unselect is not public on ToolStripItem, so it is looked up and called
                        // through reflection.
                        MethodInfo me = typeof(ToolStripItem).GetMethod("Unselect", BindingFlags.Instance | BindingFlags.NonPublic);
                        me.Invoke(e.Item, null);
                    }
                }
 
                RenderSimpleItemBackground(e.Item, e.Graphics);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            e.TextFormat &= ~TextFormatFlags.HidePrefix;
            e.TextFormat |= TextFormatFlags.VerticalCenter;
            Rectangle rectangle = e.TextRectangle;
            // Moves the text on top of the vertical centring: 2 px down for an 8-point font and 5
            // px for any other size, so the 9-point default from FormatItem gets 5.
            rectangle.Offset(0, e.TextFont.Size == 8 ? 2 : 5);
            e.TextRectangle = rectangle;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            base.OnRenderImageMargin(e);

            // Hosted-control icons are drawn after the base margin so that they end up on top of
            // it.
            RenderControlHostImage(e.ToolStrip.Items, e.Graphics);
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            base.OnRenderItemCheck(e);

            // Paints a highlight strip 17 px wide, starting 1 px left of and 5 px above the check
            // image, with the item height minus 5. For a 30 px item that is 25 px, and the image
            // is then drawn at the fixed point (4,7).
            var selectRect = new Rectangle(e.ImageRectangle.X -1,  e.ImageRectangle.Y-5, 17, e.Item.Size.Height-5);
             var selectBrush = new SolidBrush(ColorTable.MenuItemSelectedGradientBegin);

            e.Graphics.FillRectangle(selectBrush, selectRect);

            e.Graphics.DrawImage(e.Image, new Point(4, 7));
        }

        /// <summary>
        /// Uses item-relative coordinates starting at y=0. When selected, the border spans the full
        /// clip width and the fill starts 1 px in and is 5 px narrower, so a 200 px clip gives a
        /// 200 px border and a fill from x=1 that is 195 px wide. When unselected, a 23 px gradient
        /// is followed by the flat background up to the clip width.
        /// </summary>
        private void RenderSimpleItemBackground(ToolStripItem item, Graphics graphics)
        {
            if (item.Selected)
            {
                var width = (int)graphics.VisibleClipBounds.Width;
                var rectangle = new Rectangle(0, 0, width, item.Size.Height);

                using (Pen borderPen = new Pen(ColorTable.MenuItemBorder))
                    graphics.DrawRectangle(borderPen, rectangle);
                rectangle.X += 1;
                rectangle.Width -= 5;

                using (var contentBrush = new SolidBrush(ColorTable.MenuItemSelectedGradientBegin))
                    graphics.FillRectangle(contentBrush, rectangle);
            }
            else
            {
                var rectangle = new Rectangle(0, 0, iconsStripWidth, item.Size.Height);

                using (var gradientBrush = new LinearGradientBrush(rectangle, ColorTable.MenuStripGradientEnd, ColorTable.MenuStripGradientBegin, LinearGradientMode.Horizontal))
                    graphics.FillRectangle(gradientBrush, rectangle);

                rectangle.X += iconsStripWidth;
                rectangle.Width = (int)graphics.VisibleClipBounds.Width - iconsStripWidth;
                using (var contentBrush = new SolidBrush(ColorTable.ToolStripDropDownBackground))
                    graphics.FillRectangle(contentBrush, rectangle);
            }
        }

        /// <summary>
        /// Places rows at item.Bounds.Y, which is the owner strip's coordinate space, to match the
        /// Graphics that HighlightingControlHost creates for the whole strip. With a 200 px clip, a
        /// selected row has a border at (2,Y,195,H+1) and a fill at (3,Y+1,194,H). An unselected
        /// row has a gradient at (2,Y,23,H+2) and content from x=25 that is 173 px wide and H+1
        /// high.
        /// </summary>
        private void RenderControlBackground(ToolStripItemCollection items, ToolStripItem item, Graphics graphics)
        {
            if (item.Selected)
            {
                var width = (int)graphics.VisibleClipBounds.Width - 5;
                var rectangle = new Rectangle(2, item.Bounds.Y, width, item.Size.Height + 1);

                using (Pen borderPen = new Pen(ColorTable.MenuItemBorder))
                    graphics.DrawRectangle(borderPen, rectangle);
                rectangle.X += 1;
                rectangle.Y += 1;
                rectangle.Width -= 1;
                rectangle.Height -= 1;

                using (var contentBrush = new SolidBrush(ColorTable.MenuItemSelectedGradientBegin))
                    graphics.FillRectangle(contentBrush, rectangle);
            }
            else
            {
                var rectangle = new Rectangle(2, item.Bounds.Y, iconsStripWidth, item.Size.Height + 1 + 1);

                using (var gradientBrush = new LinearGradientBrush(rectangle, ColorTable.MenuStripGradientEnd, ColorTable.MenuStripGradientBegin, LinearGradientMode.Horizontal))
                    graphics.FillRectangle(gradientBrush, rectangle);

                rectangle.X += iconsStripWidth;
                rectangle.Width = (int)graphics.VisibleClipBounds.Width - 5 - iconsStripWidth + 1;
                rectangle.Height -= 1;
                using (var contentBrush = new SolidBrush(ColorTable.ToolStripDropDownBackground))
                    graphics.FillRectangle(contentBrush, rectangle);
            }
            // The fills above can cover hosted-control icons, so all of them are drawn again.
            RenderControlHostImage(items, graphics);
        }

        /// <summary>
        /// Draws each NameAndDescriptionToolTip image at x=5 and 6 px below its row top, scaled to
        /// its parent's ImageScalingSize.
        /// </summary>
        private void RenderControlHostImage(ToolStripItemCollection items, Graphics graphics)
        {
            items.OfType<NameAndDescriptionToolTip>().ToList().ForEach(item =>
            {
                if (item.Image != null)
                {
                    var iconSize = item.GetCurrentParent().ImageScalingSize;
                    var point = item.Bounds.Location;
                    point = new Point(5, point.Y +6);

                    var itemRectangle = new Rectangle(point, iconSize);
                    graphics.DrawImage(item.Image, itemRectangle, new Rectangle(Point.Empty, item.Image.Size), GraphicsUnit.Pixel);
                }
            });
        }

        /// <summary>
        /// Hit-tests by stacking rows from y=0, each as tall as its height plus padding plus
        /// margin, with a 2 px band at each edge that matches no row. For rows of 30 px with no
        /// padding, row one accepts y from 2 to 28, and y=29 matches nothing and gives false. A
        /// cursor outside the owner's client area also gives false.
        /// </summary>
        private bool IsOverItemControl(ToolStripItem itemSource, ToolStripItemCollection itemCollection)
        {
            Point point = Cursor.Position;
            Point clientPoint = itemSource.Owner.PointToClient(point);

            bool result = itemSource.Owner.ClientRectangle.Contains(clientPoint);

            if (result)
            {
                int top = 0, padding = 2;

                foreach (ToolStripItem item in itemCollection)
                {
                    int prevTop = top;
                    top += item.Height + item.Padding.Top + item.Padding.Bottom + item.Margin.Top + item.Margin.Bottom;
                    if (prevTop + padding <= clientPoint.Y && clientPoint.Y <= top - padding)
                        return item.Equals(itemSource);
                }
            }

            return false;
        }

    }
}
