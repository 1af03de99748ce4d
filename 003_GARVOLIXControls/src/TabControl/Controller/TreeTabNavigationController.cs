using System;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.TabCommandControls;
using GARVOLIX.ViewModels.TabCommandControls.EventArgs;
using GARVOLIX.ViewModels.TabControl;
using GARVOLIX.ViewModels.TreeSettingsControl;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.Controls.TabControl.Controller
{
    /// <summary>
    /// Контроллер навигации вкладки дерева: передает панели команд фильтр и себя, панели настроек
    /// дерево, ведет поиск по дереву вкладки и открывает найденную запись в просмотре архива.
    /// </summary>
    public class TreeTabNavigationController : INavigationController
    {
        private readonly ITreeViewControlVm _treeControlVm;
        private readonly ITabCommandControlVm _tabCommandControlVm;
        private readonly IArchiveVideoControl _archiveViewerControl;

        /// <summary>
        /// Parts the tab lacks are passed as null.
        /// </summary>
        public TreeTabNavigationController(ITreeViewControlVm treeControlVm, IFilterVm filterVm,
            ITabCommandControlVm tabCommandControlVm, ITreeSettingsControlVm treeSettingsControlVm,
            IArchiveVideoControl archiveViewerControl)
        {
            _treeControlVm = treeControlVm;
            _tabCommandControlVm = tabCommandControlVm;
            _archiveViewerControl = archiveViewerControl;
            if (_tabCommandControlVm != null)
            {
                _tabCommandControlVm.FilterVm = filterVm;
                _tabCommandControlVm.NavigationController = this;
                _tabCommandControlVm.OnFindRecordEnd += TabCommandControlVm_OnFindRecordEnd;
            }
            if (treeSettingsControlVm != null)
            {
                treeSettingsControlVm.TreeControlVm = treeControlVm;
            }
        }

        public ITreeViewControlVm ActiveTreeControl
        {
            get { return _treeControlVm; }
        }

        public void ActiveTabRefresh()
        {
            _treeControlVm.RefreshAsync();
        }

        /// <summary>
        /// The archive viewer's time scale starts at the searched date.
        /// </summary>
        public void FindStarted(DateTime date)
        {
            if (_archiveViewerControl != null)
            {
                _archiveViewerControl.SetOriginDate(date);
            }
        }

        /// <summary>
        /// A search that asked to play its result (the filter's automatic apply) opens the found
        /// node in the archive viewer.
        /// </summary>
        private void TabCommandControlVm_OnFindRecordEnd(object sender, FindRecordEndEventArgs e)
        {
            if (e.ShouldTryToStartPlay && e.NodeToPlay != null && _archiveViewerControl != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => _archiveViewerControl.DropNodes(new[] { e.NodeToPlay }));
            }
        }

        public void Dispose()
        {
            if (_tabCommandControlVm != null)
            {
                _tabCommandControlVm.OnFindRecordEnd -= TabCommandControlVm_OnFindRecordEnd;
                _tabCommandControlVm.NavigationController = null;
            }
        }
    }
}
