/*
 * Opens the settings window through the operator facade, then has the individual
 * device-configuration view model expand the node for the clicked item.
 */
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.OpenConfigDevices
{
    public class OpenConfigDevicesHandler : ICommandHandler
    {
        #region public

        public bool CanExecute(ItemData data)
        {
            return true;
        }

        public void Execute(ITreeViewControlVm treeControlVm, ItemData data)
        {
            // Both services are resolved from the view-model IoC container and must be registered
            // there.
            IoCServiceViewModels.Instance.Get<IOperatorFacade>().OpenSettingsWindow(1, 0);

            IoCServiceViewModels.Instance.Get<IConfigDevicesVm>().IndividualConfigDevicesVm.ExpandNode(data);
        }

        #endregion
    }
}
