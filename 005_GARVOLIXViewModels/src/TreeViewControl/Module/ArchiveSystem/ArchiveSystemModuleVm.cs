/*
 * Tree view model that builds the archive tree from ArchiveSystemModule through a
 * PerimeterArchiveController.
 */
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
	public class ArchiveSystemModuleVm : TreeViewControlBaseVm
	{
		private ITreeController _controller;

		protected override ModuleBase Module
		{
			get { return new ArchiveSystemModule();}
		}

		protected override ITreeController GetController()
		{
			// The controller is created on first request and then reused, even though Module
			// returns a new instance on each call.
			return _controller ?? (_controller = new PerimeterArchiveController(this , Module));
		}

		public ArchiveSystemModuleVm() : base(true)
        {
        }
	}
}
