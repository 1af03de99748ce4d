/*
 * Header for the opened-window entries, expanded from the start. Its AddChild adds entries without
 * duplicate or permission checks, and Clear empties the list before each refill.
 */
namespace GARVOLIX.ViewModels.AppMenuItems
{
    using GARVOLIX.TaskClient.Helpers;

    public class OpenWindowListAppMenuItemVm : BaseAppMenuItemVm
    {
        public OpenWindowListAppMenuItemVm(string header)
            : base(header)
        {
            IsExpanded = true;
        }

        public void AddChild(string header, MenuWindowInfo menuWindowInfo, string windowType)
        {
            var childItem = new OpenWindowAppMenuItemVm(header, menuWindowInfo, windowType);
            MenuItems.Add(childItem);
        }

        public void Clear()
        {
            MenuItems.Clear();
        }
    }
}
