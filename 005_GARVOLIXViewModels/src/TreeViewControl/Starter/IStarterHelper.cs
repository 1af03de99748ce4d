/*
 * Contract with one parameterless Start method that returns nothing.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Starter
{
    public interface IStarterHelper
    {
        void Start();
    }
}
