/*
 * View model for the server folder-browser tree. It plugs a FileSystemModule into the shared tree
 * base and leaves the tree editable.
 */
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

// ReSharper disable CheckNamespace

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
	public class TreeViewFolderBrowserDialogVm : TreeViewControlBaseVm
	{
		protected override ModuleBase Module
		{
			get
			{
				// Each read of this property creates a new FileSystemModule.
				return new FileSystemModule();
			}
		}

		private ITreeController _controller;

		public TreeViewFolderBrowserDialogVm()
			: base(true)
		{
			IsReadOnly = false;
		}

		protected override ITreeController GetController()
		{
			// The controller is created once and keeps the module instance it was given at that
			// moment.
			return _controller ?? (_controller = new TreeController(this, Module));
		}
	}
}
