/*
 * Shows an alarm-number scenario tree, driven by the perimeter controller, and turns a check into
 * a single choice when radio buttons are visible.
 */
using System.Windows;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms
{
	public class TreeAlarmNumberVm : TreeViewControlBaseVm
	{
		private ITreeController _controller;

		protected override ModuleBase Module
		{
			get { return new AlarmNumberScenarioModule(); }
		}

		protected override ITreeController GetController()
		{
			return _controller ?? (_controller = new TreePerimeterController(this, Module));
		}

		protected override void CheckedNodeInternal(object nodeView)
		{
			var treeNodeView = nodeView as NodeViewData;
			if (treeNodeView == null)
			{
				return;
			}

			// Captured before any clearing below, so SetIsChecked receives the node's earlier
			// checked state.
			var oldIsChecked = treeNodeView.IsChecked;

			// With radio buttons visible, SetAllChecked(false) runs first, so the new check acts
			// as a single choice.
			if (VisibilityRadioButtons == Visibility.Visible)
			{
				SetAllChecked(false);
			}

			SetIsChecked(treeNodeView, oldIsChecked, true, true);

			// Tells bindings that the select-all state may have changed after this check.
			RaisePropertyChanged("IsSelectAllChecked");
		}

		public TreeAlarmNumberVm()
			: base(true)
		{
		}

	}
}
