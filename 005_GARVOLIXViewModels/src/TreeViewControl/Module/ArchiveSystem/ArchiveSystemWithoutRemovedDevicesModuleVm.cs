/*
 * Tree view model that pairs ArchiveSystemWithoutRemovedDevicesModule with a
 * PerimeterArchiveController, so the tree is built by WithoutRemovedDevicesScenario.
 */
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    public class ArchiveSystemWithoutRemovedDevicesModuleVm : TreeViewControlBaseVm
    {
        private ITreeController _controller;

        protected override ModuleBase Module
        {
            get { return new ArchiveSystemWithoutRemovedDevicesModule();}
        }

        protected override ITreeController GetController()
        {
            // Creates the controller once and caches it in _controller, so later calls return the
            // same controller.
            return _controller ?? (_controller = new PerimeterArchiveController(this , Module));
        }

        public ArchiveSystemWithoutRemovedDevicesModuleVm() : base(true)
        {
        }
    }
}
