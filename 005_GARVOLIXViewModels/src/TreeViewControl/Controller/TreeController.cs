/*
 * Keeps a tree view model in step with a module's node provider. The constructor hooks the
 * control's Expand and Collapse events, and Dispose unhooks them. Expanding a node that is neither
 * loading nor loaded shows a placeholder child and loads the real children on a background task,
 * then marks the children that are already selected and reapplies the filter text. A full refresh
 * rebuilds the top-level nodes from the provider's root and merges them into the control, while a
 * partial refresh re-queries one item and removes it, updates it or falls back to a full refresh.
 * Both kinds of refresh serialize on one lock, and the Async methods run the sync ones on a task.
 */
using System;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.EventArgs;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.TreeViewControl.Controller
{
    using Task = System.Threading.Tasks.Task;
    public class TreeController : ITreeController, IDisposable
    {
        #region Fields

        protected readonly ITreeViewControlVm _treeControl;
        readonly ModuleBase _module;

        /// <summary>
        /// Serializes full and partial refreshes. Monitor locks are re-entrant, so
        /// RefreshSync(itemData, tcp) can take this lock and PartialRefreshInternal can take it
        /// again on the same thread without blocking, as can the fallback call to RefreshSync
        /// inside it.
        /// </summary>
        readonly object _lockObject = new object();
        /// <summary>
        /// Held only while a node is marked expanded and gets its placeholder, so it is released
        /// before the background load runs.
        /// </summary>
        readonly object _lockObjectExpand = new object();
        /// <summary>
        /// Serializes the background child loads, so two expansions never build children at the
        /// same time.
        /// </summary>
        readonly object _lockObjectExpandInner = new object();

        /// <summary>
        /// True while a full refresh runs. A second full refresh that arrives meanwhile returns at
        /// once instead of waiting; it is not queued.
        /// </summary>
        bool _isLoadingTree;

        #endregion

        #region Events

        /// <summary>
        /// Raised inside a full refresh, after BeginUpdate. OnRefreshEnd is raised from the finally
        /// block, so it also fires when the refresh failed. Neither event fires for a refresh
        /// skipped because one is already running.
        /// </summary>
        public event EventHandler OnRefreshStart;
        public event EventHandler OnRefreshEnd;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to the control's events; Dispose must be called to detach these handlers.
        /// </summary>
        public TreeController(ITreeViewControlVm treeControl, ModuleBase module)
        {
            _module = module;
            _treeControl = treeControl;
            _treeControl.Expand += TreeControl_Expand;
            _treeControl.Collapse += TreeControl_Collapse;
        }

        private void TreeControl_Expand(TreeViewEventArgs e)
        {
            if (e.Node == null) return;

            ExpandInternal(e.Node);
        }

        private void TreeControl_Collapse(TreeViewEventArgs e)
        {
            // Only clears the flag; the loaded children are left in place.
            e.Node.IsExpanded = false;
        }

        #endregion

        #region Methods

        private void ExpandInternal(NodeViewData node)
        {
            lock (_lockObjectExpand)
            {
                // Set even for an already loaded node, which then needs no further work.
                node.IsExpanded = true;

                // Loads only when the node is neither loading nor loaded, so repeated expand
                // events do not start duplicate loads.
                if (EnableItemLoaded(node))
                {
                    // Existing children are dropped and replaced by a placeholder, which stays
                    // visible until AddChildNodes supplies the real ones.
                    node.Nodes.Clear();

                    NodeViewDataFakeLoad fakeLoadNode = new NodeViewDataFakeLoad();
                    node.Nodes.Add(fakeLoadNode);

                    // Runs on the thread pool, so ExpandInternal returns before the children
                    // exist.
                    Task.Factory.StartNew(() =>
                    {
                        lock (_lockObjectExpandInner)
                        {
                            var treeCreate = new TreeNodeCreator();
                            treeCreate.AddChildNodes(node);
                            // Must follow AddChildNodes, because it walks node.Nodes, which hold
                            // only the placeholder before that call.
                            SetSelectedNodesOnTreeExpand(node);
                            // Filters the freshly built children with the control's current filter
                            // text.
                            TreeFilterHelper.ApplyFilter(node, _treeControl.FilterVm.FilterValue);
                        }
                    });
                }
            }
        }

        private void RefreshInternal(TreeCreateParameters tcp)
        {
            if (_isLoadingTree)
                return;

            _isLoadingTree = true;
            lock (_lockObject)
            {
                try
                {

                #region ORIG refresh tree
                {
                    // Paired with the EndUpdate in the finally block, so the control leaves update
                    // mode even on failure.
                    _treeControl.BeginUpdate();
                    if (OnRefreshStart != null)
                    {
                        OnRefreshStart(this, System.EventArgs.Empty);
                    }

                    var nodeProvider = _module.GetNodeProvider(Guid.Empty);
                    var objTopNode =
                        NodeViewData.GetRootFakeNode(new NodeProviderData(nodeProvider, tcp));
                    var treeCreate = new TreeNodeCreator();
                    treeCreate.AddChildNodes(objTopNode);

                    // With no children, an empty marker node is added if the control asks for one,
                    // and the selection is cleared because none of the selected items can still be
                    // shown.
                    if (objTopNode.Nodes.Count == 0)
                    {
                        if (_treeControl.IsAddNotDataNode)
                        {
                            objTopNode.Nodes.Add(NodeViewData.GetEmptyNode());
                        }

                        _treeControl.SelectedNodeViewDatas.Clear();
                    }

                    _treeControl.AddOrUpdate(objTopNode.Nodes);

                    // Runs after the merge, so the selection is reapplied to the updated nodes.
                    _treeControl.RefreshSelection();
                }
                #endregion

                }
                catch(Exception e)
                {
                    // Failures are logged at debug level and swallowed, so callers of RefreshSync
                    // or RefreshAsync see no exception.
                    Logger.Debug(Resources.TreeController_ErrorUpdatingMessageTree, e.Message);
                    Logger.Debug(Resources.TreeController_FailedUpdateStackTraceTree, e.StackTrace);
                }
                finally
                {
                    // Reset in finally so the next full refresh is not skipped after a failure.
                    _isLoadingTree = false;
                    _treeControl.EndUpdate();
                    if (OnRefreshEnd != null)
                    {
                        OnRefreshEnd(this, System.EventArgs.Empty);
                    }

                }
            }
        }

        /// <summary>
        /// Refreshes one item. A node already in the tree is reloaded from its own NodeData and
        /// ProviderData. An item not in the tree is first asked of the provider with default
        /// creation parameters. parentNode becomes the Parent of the result (null unless a caller
        /// passes one), and isEnable is passed to the provider.
        /// </summary>
        protected void PartialRefreshInternal(
                                ItemData ndb,
                                NodeViewData parentNode = null,
                                bool isEnable = true)
        {
            lock (_lockObject)
            {
                try
                {
                    INodeProvider treeProvider                                  = _module.GetNodeProvider(Guid.Empty);
                    NodeProviderData providerData                               = new NodeProviderData(treeProvider, new TreeCreateParameters());
                    GetNodeResult partialUpdate                                 = null;

                    // Preorder search through all top-level nodes for the first node whose data
                    // equals ndb.
                    NodeViewData nodeToRefresh                                  = TreeHelper.GetNodeByData(_treeControl.GetTopNodes(), ndb);
                    
                    if (nodeToRefresh == null)
                    // node not existing
                    {
                        partialUpdate                                           = treeProvider.GetNode(new GetNodeParams(ndb, providerData, isEnable));

                        // The provider says the unseen item is gone, so its node is removed and
                        // nothing else runs.
                        if (partialUpdate.Type == GetNodeResult.Result.Remove)
                        {
                            _treeControl.RemoveNode(partialUpdate.Node, false);
                            return;
                        }

                        nodeToRefresh                                           = partialUpdate.Node;
                    }

                    if (nodeToRefresh == null)
                    {
                        return;
                    }

                    // Skips work only when the node is collapsed and still holds a placeholder
                    // child, which means its children were never loaded.
                    var removeChildsOnly                                        = !nodeToRefresh.IsExpanded && TreeHelper.TestForFakeSubnode(nodeToRefresh);

                    // if node is not expanded and it has a fake child node, 
                    // don't re-create child nodes, because it costs performance and nobody is looking at it anyways.
                    if (removeChildsOnly)
                    {
                        return;
                    }

                    partialUpdate                                               = treeProvider.GetNode(
                                                                                    new GetNodeParams(   
                                                                                        nodeToRefresh.NodeData, 
                                                                                        nodeToRefresh.ProviderData,
                                                                                        isEnable
                                                                                    ));
                    if (partialUpdate == null)
                    {
                        return;
                    }
                    
                    if(partialUpdate.Node != null)
                    {
                        partialUpdate.Node.Parent                               = parentNode;
                    }
                    
                    switch (partialUpdate.Type)
                    {
                        case GetNodeResult.Result.Remove:
                            _treeControl.RemoveNode(nodeToRefresh, false);
                            break;
                        case GetNodeResult.Result.Succeeded:
                            {
                                var loader = new TreeNodeCreator();
                                // Fills in the returned node through the provider before it is
                                // merged into the control.
                                loader.CreateNode(treeProvider, partialUpdate.Node);
                                _treeControl.AddOrUpdate(partialUpdate.Node);
                            }
                            break;
                        case GetNodeResult.Result.NotSupported:
                            // The provider cannot refresh a single node, so the whole tree is
                            // rebuilt on this thread while the lock is still held.
                            RefreshSync();
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    Logger.Error(e.StackTrace);
                    // Unlike a full refresh, errors here are logged and rethrown, wrapped with the
                    // original as inner exception.
                    throw new Exception(Resources.ErrorLoadingTree, e);
                }
                finally
                {
                    _treeControl.EndUpdate();
                }
            }
        }

        private bool EnableItemLoaded(NodeViewData node)
        {
            if (node == null) return false;
            // A null node, a node being loaded or an already loaded node all give false.
            return !node.IsLoading && !node.IsLoaded;
        }
        
        private void SetSelectedNodesOnTreeExpand(NodeViewData node)
        {
            if (node.Nodes == null) return;

            foreach (NodeViewData childNode in node.Nodes)
            {
                // Compares every child with every selected node. A match sets IsMultiSelect; a
                // non-match never clears it.
                foreach (NodeViewData selectedNode in _treeControl.SelectedNodeViewDatas)
                {
                    if (ItemData.CheckEquality(childNode.NodeData, selectedNode.NodeData))
                    {
                        childNode.IsMultiSelect = true;
                    }
                }
            }
        }

        #endregion

        #region Async

        /// <summary>
        /// Full refresh with default creation parameters.
        /// </summary>
        public void RefreshSync()
        {
            RefreshInternal(new TreeCreateParameters());
        }

        public void RefreshSync(TreeCreateParameters tcp)
        {
            RefreshInternal(tcp);
        }

        public Task RefreshAsync()
        {
            // The returned task completes when the refresh ends. The refresh is still skipped if
            // another full refresh is running.
            return Task.Factory.StartNew(() => RefreshSync());
        }

        public Task RefreshAsync(TreeCreateParameters tcp)
        {
            return Task.Factory.StartNew(() => RefreshSync(tcp));
        }

        /// <summary>
        /// Partial refresh with no parent node and isEnable true.
        /// </summary>
        public void RefreshSync(ItemData itemData, TreeCreateParameters tcp)
        {
            lock (_lockObject)
            {
                PartialRefreshInternal(itemData);
            }
        }

        public Task RefreshAsync(ItemData itemData, TreeCreateParameters tcp)
        {
            return Task.Factory.StartNew(() => RefreshSync(itemData, tcp));
        }

        #endregion
        
        /// <summary>
        /// Virtual so subclasses can release their own resources; detaches the event handlers added
        /// in the constructor.
        /// </summary>
        public virtual void Dispose()
        {
            _treeControl.Expand -= TreeControl_Expand;
            _treeControl.Collapse -= TreeControl_Collapse;
        }
    }
}
