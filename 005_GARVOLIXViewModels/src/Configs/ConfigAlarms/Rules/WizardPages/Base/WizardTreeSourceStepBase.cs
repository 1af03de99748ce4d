/*
 * Shared base for wizard steps whose alarm sources are picked from a tree of nodes carrying data
 * of type T and turned into alarm sources of type S. The constructor sets up the tree, with radio
 * buttons in editor mode and check boxes otherwise. It then takes the rule's existing S sources
 * and, on a background task, refreshes the tree and checks the nodes that match those sources.
 * IsValid and ApplyChanges read the checked nodes back. Derived classes supply the matching rule
 * (SourceEquals) and the conversion of checked items into sources (CreateSources).
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шагов источников
    /// </summary>
    public abstract class WizardTreeSourceStepBase<T,S>:WizardAlarmSourceStepBaseVm
        where S : clAlarmSourceBase
    {
        /// <summary>
        /// Existing sources of type S taken from the rule at construction; derived CreateSources
        /// implementations reuse entries from it instead of creating duplicates.
        /// </summary>
        protected readonly ReadOnlyCollection<S> _alarmSource;
        private readonly ITreeViewControlVm _treeVm;

        protected WizardTreeSourceStepBase(int number, IWizardAlarmRules wizardAlarmRules,ITreeViewControlVm treeVm)
            : base(number,wizardAlarmRules)
        {
            _treeVm = treeVm;
            _treeVm.VisibilityCheckBoxes = IsEditor
                ? System.Windows.Visibility.Collapsed
                : System.Windows.Visibility.Visible;

            _treeVm.VisibilityRadioButtons = IsEditor
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;

            _treeVm.IsAddNotDataNode = false;

            _alarmSource = wizardAlarmRules.GetAlarmSources<S>().AsReadOnly();
            // Refreshing, clearing select-all and re-checking run in this order off the calling
            // thread, so the tree is filled before existing sources are matched against its nodes;
            // until the task finishes, the tree may show no checked nodes.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                _treeVm.RefreshSync();
                _treeVm.IsSelectAllChecked = false;
                FillDataSource();
            });
        }

        public ITreeViewControlVm TreeViewControlVm
        {
            get { return _treeVm; }
        }

        public override bool IsValid()
        {
            return TreeViewControlVm.GetNodes<T>().Any(node => node.IsChecked == true);
        }

        public override void ApplyChanges()
        {
            var checkedNodes =
                TreeViewControlVm.GetNodes<T>().Where(node => node.IsChecked == true).
               ToList();

            List<T> items = checkedNodes.
                                    Select(node => node.NodeData).
                                    OfType<T>().
                                    ToList();
            _wisardAlarmRules.AddSource(CreateSources(items));
        }
        
        protected void SetCheckedInTree()
        {
            var nodes = TreeViewControlVm.GetNodes<T>();
            foreach (var source in _wisardAlarmRules.GetAlarmSources<S>())
            {
                var node = nodes.FirstOrDefault(n => SourceEquals(n.NodeData, source));
                if (node != null)
                {
                    TreeViewControlVm.SetIsChecked(node, true, true, true);
                }
            }
        }
        protected virtual void FillDataSource()
        {
            SetCheckedInTree();
        }

        protected abstract bool SourceEquals(ItemData itemData, S source);
        protected abstract List<clAlarmSourceBase> CreateSources(List<T> items);
    }
}
