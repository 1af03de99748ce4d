/*
 * Tree view model for the wizard. Its nodes come from WizardScenarioModule through a
 * TreePerimeterController that is created on first use. When radio buttons are shown, checking a
 * node first clears every other check and raises IsChannelEventChanged, so only one node stays
 * checked.
 */
using System;
using DevExpress.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteControllers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Windows;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource
{
    public class TreeWizardVm: TreeViewControlBaseVm
    {
        /// <summary>
        /// Created on the first GetController call and reused after that, so the tree keeps a
        /// single controller.
        /// </summary>
        private ITreeController _controller;

        public event EventHandler IsChannelEventChanged;

        #region Methods
        protected override ModuleBase Module { get { return new WizardScenarioModule(); } }

        protected override ITreeController GetController()
        {
            // Module builds a new WizardScenarioModule on every read, but it is only read here
            // when the controller is first created.
            return _controller ?? (_controller = new TreePerimeterController(this, Module));
        }
       
        protected override void CheckedNodeInternal(object nodeView)
        {
            NodeViewData nvd = nodeView as NodeViewData;
            if (nvd == null) return;
            // The clicked node's state is read before all checks are cleared, so it can be put
            // back afterwards.
            bool? value = nvd.IsChecked;
            // Visible radio buttons mean only one node may be checked, so every check is cleared
            // before the new one is set.
            if (VisibilityRadioButtons == Visibility.Visible)
            {
                SetAllChecked(false);
                if (IsChannelEventChanged != null)
                {
                    IsChannelEventChanged(this, System.EventArgs.Empty);
                }
            }
            SetIsChecked(nvd, value, true, true);
            // The select-all state is refreshed after every change, because it depends on the
            // checks of all nodes.
            RaisePropertyChanged("IsSelectAllChecked");
        }
       
        #endregion
       
        public TreeWizardVm(): base(true) { }
    }
}
