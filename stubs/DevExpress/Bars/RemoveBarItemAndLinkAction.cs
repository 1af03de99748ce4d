// Stand-in for DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction and the action interface it serves:
// the part 003 grid views add these to GridMenuEventArgs.Customizations to drop named items (sorting,
// grouping, best fit, filter editor...) from a column menu.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    /// <summary>
    /// A change made to a menu before it opens.
    /// </summary>
    public interface IControllerAction
    {
        void Execute(ItemsControl menu);
    }

    /// <summary>
    /// Removes the menu items whose Name is <see cref="ItemName"/>, at any depth.
    /// </summary>
    public class RemoveBarItemAndLinkAction : IControllerAction
    {
        public string ItemName { get; set; }

        public void Execute(ItemsControl menu)
        {
            if (menu == null || string.IsNullOrEmpty(ItemName))
                return;

            List<object> items = menu.Items.Cast<object>().ToList();
            foreach (object item in items)
            {
                var element = item as FrameworkElement;
                if (element != null && element.Name == ItemName)
                {
                    menu.Items.Remove(item);
                    continue;
                }
                var submenu = item as ItemsControl;
                if (submenu != null)
                    Execute(submenu);
            }
        }
    }
}
