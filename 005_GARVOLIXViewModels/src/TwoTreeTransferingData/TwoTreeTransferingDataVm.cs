/*
 * Pairs two tree view models so that nodes can be moved between them. It raises Initializated once
 * both trees have reported their own Initializated, in either order. Move commands take either the
 * selected nodes or all top-level nodes of one tree to the other. A CustomMoveCallback subscriber
 * can take over the whole move; otherwise each node is added to the destination. Single moves then
 * remove the node from the source, while moving all clears it. CanMove callbacks let subscribers
 * veto single moves, and Dispose disposes both trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using DevExpress.Xpf.Mvvm;

using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TwoTreeTransferingData.TransferingEventArgs;

namespace GARVOLIX.ViewModels.TwoTreeTransferingData
{
    public class TwoTreeTransferingDataVm : ViewModelBase, ITwoTreeTransferingDataVm, IDisposable
    {
        #region Private Fields

        private ITreeViewControlVm _leftTree;
        private ITreeViewControlVm _rightTree;
        private bool _isLeftTreeInitializated;
        private bool _isRightTreeInitializated;
        private bool _isReadOnly;
        private bool _isEnableButton = true;

        #endregion

        #region Events

        public event EventHandler Initializated;
        public event EventHandler<CanMoveCallbackEventArgs> CanMoveLeftCallback;
        public event EventHandler<CanMoveCallbackEventArgs> CanMoveRightCallback;
        public event EventHandler<CustomMoveCallbackEventArgs> CustomMoveCallback;

        #endregion

        /// <summary>
        /// Subscriptions are made here, so an Initializated a tree raised before construction is
        /// not seen and the combined event waits for a later one.
        /// </summary>
        public TwoTreeTransferingDataVm(TreeViewControlBaseVm leftVm, TreeViewControlBaseVm rightVm, string leftName,
                                        string rightName, bool isReadOnly)
        {
            _leftTree = leftVm;
            _rightTree = rightVm;

            LabelLeftTree = leftName;
            LabelRightTree = rightName;
            IsReadOnly = isReadOnly;

            _leftTree.Initializated += _leftTree_Initializated;
            _rightTree.Initializated += _rightTree_Initializated;
        }

        /// <summary>
        /// Whichever tree finishes second raises the combined event; the flags are never reset, so
        /// any later Initializated from either tree raises it again.
        /// </summary>
        private void _leftTree_Initializated(object sender, EventArgs e)
        {
            _isLeftTreeInitializated = true;
            if (_isRightTreeInitializated)
            {
                if (Initializated != null)
                    Initializated(this, new EventArgs());
            }
        }

        private void _rightTree_Initializated(object sender, EventArgs e)
        {
            _isRightTreeInitializated = true;
            if (_isLeftTreeInitializated)
            {
                if (Initializated != null)
                    Initializated(this, new EventArgs());
            }
        }

        #region Commands

        public DelegateCommand MoveLeft
        {
            get
            {
                // Each read builds a new command, and its CanExecute is evaluated against the
                // trees' state at the moment it is queried.
                return new DelegateCommand(MoveLeftInternal, CanMoveLeftInternal);
            }
        }

        public DelegateCommand MoveLeftAll
        {
            get
            {
                return new DelegateCommand(MoveLeftAllInternal);
            }
        }

        public DelegateCommand MoveRight
        {
            get
            {
                return new DelegateCommand(MoveRightInternal, CanMoveRightInternal);
            }
        }

        public DelegateCommand MoveRightAll
        {
            get
            {
                return new DelegateCommand(MoveRightAllInternal);
            }
        }

        #endregion

        #region Commands Implementations

        /// <summary>
        /// Moving left takes nodes from the right tree; after Dispose the tree is null and this
        /// returns false.
        /// </summary>
        private bool CanMoveLeftInternal()
        {
            if (RightTree == null)
                return false;

            CanMoveCallbackEventArgs e;
            bool isCanMove = true;
            // Subscribers see the right tree's current selection and may set CanMove to false;
            // even when they allow it, a selected node is still required below.
            if (CanMoveLeftCallback != null)
            {
                e = new CanMoveCallbackEventArgs(RightTree.SelectedNodeViewDatas);
                CanMoveLeftCallback(this, e);
                isCanMove = e.CanMove;
            }

            return RightTree.SelectedNodeData != null && isCanMove;
        }

        private void MoveLeftInternal()
        {
            MoveNode(RightTree, LeftTree);
        }

        private void MoveLeftAllInternal()
        {
            MoveAll(RightTree, LeftTree);
        }

        private bool CanMoveRightInternal()
        {
            if (LeftTree == null)
                return false;

            CanMoveCallbackEventArgs e;
            bool isCanMove = true;
            if (CanMoveRightCallback != null)
            {
                e = new CanMoveCallbackEventArgs(LeftTree.SelectedNodeViewDatas);
                CanMoveRightCallback(this, e);
                isCanMove = e.CanMove;
            }

            return LeftTree.SelectedNodeData != null && isCanMove;
        }

        private void MoveRightInternal()
        {
            MoveNode(LeftTree, RightTree);
        }

        private void MoveRightAllInternal()
        {
            MoveAll(LeftTree, RightTree);
        }

        #endregion

        #region Move

        /// <summary>
        /// With a CustomMoveCallback subscriber the built-in move is skipped entirely; the args say
        /// whether the source is the left tree, and false marks a single-selection move rather than
        /// moving all nodes.
        /// </summary>
        private void MoveNode(ITreeViewControlVm source, ITreeViewControlVm destionation)
        {
            CustomMoveCallbackEventArgs e;
            if (CustomMoveCallback != null)
            {
                e = new CustomMoveCallbackEventArgs(source, destionation, source == _leftTree, false);
                CustomMoveCallback(this, e);
            }
            else
            {
                // The selection is copied to a list so removing nodes from the source does not
                // alter the sequence being iterated.
                var selectedesNodes = source.SelectedNodeViewDatas.ToList();
                foreach (var selectedNode in selectedesNodes)
                {
                    var data = selectedNode;
                    // The multi-select flag is cleared before the node reaches the destination,
                    // and adding happens before removal from the source.
                    data.IsMultiSelect = false;
                    destionation.AddOrUpdate(data);
                    source.RemoveNode(selectedNode, true);
                }
            }
        }

        private void MoveAll(ITreeViewControlVm source, ITreeViewControlVm destionation)
        {
            CustomMoveCallbackEventArgs e;
            if (CustomMoveCallback != null)
            {
                // True marks a move-all request, so the subscriber is expected to move every node
                // itself.
                e = new CustomMoveCallbackEventArgs(source, destionation, source == _leftTree, true);
                CustomMoveCallback(this, e);
            }
            else
            {
                // Only top-level nodes are passed to AddOrUpdate; the source is then emptied with
                // a single Clear call rather than node by node.
                foreach (NodeViewData data in source.GetTopNodes().ToList())
                {
                    data.IsMultiSelect = false;
                    destionation.AddOrUpdate(data);
                }
                source.Clear();
            }
        }

        #endregion

        #region Properties

        public string LabelLeftTree { get; private set; }

        public ITreeViewControlVm LeftTree
        {
            get { return _leftTree; }
        }

        public string LabelRightTree { get; private set; }

        public ITreeViewControlVm RightTree
        {
            get { return _rightTree; }
        }

        /// <summary>
        /// Returns every top-level node of the right tree regardless of selection, as a new list on
        /// each read.
        /// </summary>
        public List<NodeViewData> SelectedRightTree
        {
            get { return _rightTree.GetTopNodes().ToList(); }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set 
            {
                _isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        public bool IsEnableButton
        {
            get { return _isEnableButton; }
            set
            {
                _isEnableButton = value;
                RaisePropertyChanged("IsEnableButton");
            }
        }

        #endregion

        /// <summary>
        /// Fields are set to null after disposal, so a second call does nothing and LeftTree and
        /// RightTree then return null.
        /// </summary>
        public void Dispose()
        {
            if (_leftTree != null)
            {
                _leftTree.Dispose();
                _leftTree = null;
            }

            if (_rightTree != null)
            {
                _rightTree.Dispose();
                _rightTree = null;
            }
        }

    }
}
