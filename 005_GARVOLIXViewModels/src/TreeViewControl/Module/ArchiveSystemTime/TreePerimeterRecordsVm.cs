/*
 * Tree view model that builds the archive-by-channel tree from ArchiveSystemTimeModule. A
 * TreePerimeterController is created on the first GetController call and reused afterwards.
 */
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime
{
	public class TreePerimeterRecordsVm : TreeViewControlBaseVm
	{
		private ITreeController _controller;

		protected override ModuleBase Module
		{
            get { return new ArchiveSystemTimeModule(); }
		}

		protected override ITreeController GetController()
		{
			return _controller ?? (_controller = new TreePerimeterController(this , Module));
		}

		public TreePerimeterRecordsVm() : base(true)
        {
        }
	}
}
