/*
 * Tree-view node model that wraps an item of ItemData with the caption, hint, image keys and state
 * flags a tree control binds to, and raises PropertyChanged when they change. Nodes and Parent
 * link it into a tree. TreeNodeCreator fills Nodes through the provider in ProviderData according
 * to Status, and the static factories build the empty, fake and root placeholders it uses.
 * Context-menu commands come from TreeNodeCommandHolder once, in the constructor, for the runtime
 * type of the node data. Both caption validation for IDataErrorInfo and the enabled state defer to
 * NodeData when it implements the matching node interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Task.Core;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands;
namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    public class NodeViewData : INodePresentationProvider, IDataErrorInfo, INotifyPropertyChanged, ICloneable {
        /// <summary>
        /// Takes the caption, hint, both image keys and the enabled flag from the NodeDataBase and
        /// keeps it as NodeData, so commands are looked up by its runtime type.
        /// </summary>
        public NodeViewData(NodeDataBase nodeDataBase, NodeProviderData providerData, NodeStatus nodeStatus) : this(nodeDataBase.NodeCaption, nodeDataBase.NodeHint, nodeDataBase.NodeImageKey, nodeDataBase.NodeImageKey2, providerData, nodeStatus, nodeDataBase, nodeDataBase.IsEnabled) { }

        private bool _hasItems = true;

        public AsyncObservableCollection<NodeViewData> Nodes {
            // Created on first read, so reading Nodes never gives null; assigning null only means
            // the next read creates a fresh empty collection.
            get { return _nodes ?? (_nodes = new AsyncObservableCollection<NodeViewData>()); }
            set { _nodes = value; }
        }

        public NodeViewData Parent {
            get { return _parent; }
            set {
                if (value != _parent) {
                    _parent = value;
                    NotifyPropertyChanged("Parent");
                }
            }
        }

        public bool HasItems {
            get { return _hasItems; }
            set {
                if (value != _hasItems) {
                    _hasItems = value;
                    NotifyPropertyChanged("HasItems");
                }
            }
        }

        public bool HasParent {
            get { return Parent != null; }
        }

        public bool IsExpanded {
            get { return _isExpanded; }
            set {
                if (value != _isExpanded) {
                    _isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        public enum Expanding {
            Closed = 0,
            Partial,
            Opened
        }

        /// <summary>
        /// Reports how far the subtree is open: Closed when this node is collapsed, Opened when it
        /// is expanded with no children, and otherwise Opened only if every child passes the test
        /// below, else Partial.
        /// </summary>
        public Expanding CheckExpanded() {
            if (!IsExpanded)
                return Expanding.Closed;

            if (Nodes.Count == 0)
                return Expanding.Opened;

            // A child passes if it is collapsed with no children, or if it is expanded and itself
            // Opened. Example: an expanded node has child A, collapsed and empty, and child B,
            // collapsed and holding a fake node (Count 1); B fails, so the result is Partial.
            return Nodes.All(node => !(node.IsExpanded || node.Nodes.Count > 0) || node.IsExpanded && node.CheckExpanded() == Expanding.Opened)
                ? Expanding.Opened
                : Expanding.Partial;
        }


        /// <summary>
        /// These are plain flags with no change notification; LodeNodes sets IsLoading true and
        /// IsLoaded false before asking the provider, and reverses both afterwards.
        /// </summary>
        public bool IsLoading { get; set; }

        public bool IsLoaded { get; set; }

        public bool IsMultiSelect {
            get { return _isMultiSelect; }
            set {
                if (value != _isMultiSelect) {
                    _isMultiSelect = value;
                    NotifyPropertyChanged("IsMultiSelect");
                }
            }
        }

        private bool _isVisible = true;
        public bool IsVisible {
            get { return _isVisible; }
            set {
                if (value != _isVisible) {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        private bool _isEnabled = true;
        public bool IsEnabled {
            // When NodeData implements INodeEnabled, its answer is returned and the stored field
            // is ignored.
            get {
                var ed = NodeData as INodeEnabled;
                if (ed != null)
                    return ed.GetIsEnable();
                return _isEnabled;
            }
            set {
                // Change is judged against the stored field, not against INodeEnabled, so the
                // setter can run even when the getter already returned the new value.
                if (value != _isEnabled) {
                    _isEnabled = value;

                    // In the main constructor this runs before NodeData is assigned, so at
                    // construction only the field changes.
                    var ed = NodeData as INodeEnabled;
                    if (ed != null)
                    {
                        ed.SetIsEnable(value);
                        NodeImageKey = ed.NodeImageKey;
                        NodeImageKey2 = ed.NodeImageKey2;

                    }

                    // Cascades to every current child, and each child's setter cascades further,
                    // so the whole loaded subtree follows.
                    foreach (NodeViewData data in Nodes) {
                        data.IsEnabled = value;
                    }
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }

        private bool _isReadOnly = true;
        public bool IsReadOnly {
            get { return _isReadOnly; }
            set {
                if (value != _isReadOnly) {
                    _isReadOnly = value;
                    NotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        private bool? _isChecked = false;
        /// <summary>
        /// Three-state check value; the setter raises IsChecked on every assignment, even when the
        /// value is unchanged. LodeNodes copies the parent's value onto each loaded child.
        /// </summary>
        public bool? IsChecked {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }

        private List<ICommandBase> _commandList = new List<ICommandBase>();
        public List<ICommandBase> CommandList {
            get { return _commandList; }
        }

        public NodeViewData(string name, string hint, string imageKey, string imageKey2, NodeProviderData providerData, NodeStatus status, ItemData nodeData, bool isEnabled = true, bool insertCommandToContextMenu = true) {
            NodeCaption = name;
            NodeHint = hint;
            NodeImageKey = imageKey;
            NodeImageKey2 = imageKey2;
            IsEnabled = isEnabled;
            ProviderData = providerData;
            Status = status;
            NodeData = nodeData;
            // Empty status marks the node as childless from the start; otherwise HasItems keeps
            // its default of true until a load returns no children.
            if (Status == NodeStatus.Empty) {
                HasItems = false;
            }
            // Built once from the node data's type. Update and later NodeData changes do not
            // rebuild the commands. A node built without context-menu commands gets none.
            _commandList = insertCommandToContextMenu
                ? TreeNodeCommandHolder.Instance.GetCommands(nodeData)
                : new List<ICommandBase>();
            // Maps property names to the validators used by the IDataErrorInfo indexer; only
            // NodeCaption is registered.
            _validationDictionary = new Dictionary<string, ValidationMethod>() { { "NodeCaption", ValidateName } };
        }

        /// <summary>
        /// Placeholder for when there is no data: the resource text serves as caption and hint, and
        /// there is no provider. Its Empty status makes HasItems false, and TreeNodeCreator does
        /// not load it.
        /// </summary>
        public static NodeViewData GetEmptyNode() {
            return new NodeViewData(Resources.NotDataRecord, Resources.NotDataRecord, string.Empty, string.Empty, null, NodeStatus.Empty, new NotDataNodeData());
        }

        /// <summary>
        /// Blank child that CreateNode adds under CollapsedWithFakeNode nodes so they appear to
        /// have children; a later load through AddChildNodes clears Nodes first, which removes it.
        /// </summary>
        public static NodeViewData GetFakeNode() {
            return new NodeViewData(string.Empty, string.Empty, string.Empty, string.Empty, null, NodeStatus.Empty, new FakeNodeData());
        }

        /// <summary>
        /// Root placeholder: ExpandedWithChildren makes CreateNode expand it and load children from
        /// pData, and its RootNodeData makes those children parentless.
        /// </summary>
        public static NodeViewData GetRootFakeNode(NodeProviderData pData) {
            return new NodeViewData(string.Empty, string.Empty, string.Empty, string.Empty, pData, NodeStatus.ExpandedWithChildren, new RootNodeData());
        }

        /// <summary>
        /// Обновление ноды
        /// </summary>
        /// <param name="node"></param>
        public void Update(NodeViewData node) {
            if (node == null) {
                return;
            }
            NodeCaption = node.NodeCaption;
            NodeHint = node.NodeHint;
            ProviderData = node.ProviderData;
            NodeData = node.NodeData;
            HasItems = node.HasItems;
            IsLoading = node.IsLoading;
            IsLoaded = node.IsLoaded;
            NodeImageKey = node.NodeImageKey;
            NodeImageKey2 = node.NodeImageKey2;
            
        }

        public void UpdateHint(string nodeHint) {
            NodeHint = nodeHint;
        }

        public void ShowNodeText(string text, string icon = null)
        {
            NodeText = text;
            NodeImageKey3 = icon;
        }

        public void HideNodeText()
        {
            NodeText = null;
            NodeImageKey3 = null;
        }

        #region Implements INodePresentation

        private string _nodeText;

        public string NodeText
        {
            get { return _nodeText; }
            set
            {
                if (_nodeText != value)
                {
                    _nodeText = value;
                    NotifyPropertyChanged("NodeText");
                }
            }
        }

        private string _imageKey;
        public string NodeImageKey {
            get { return _imageKey; }
            set {
                if (_imageKey != value) {
                    _imageKey = value;
                    NotifyPropertyChanged("NodeImageKey");
                }
            }
        }

        private string _imageKey2;
        public string NodeImageKey2 {
            get { return _imageKey2; }
            set {
                if (_imageKey2 != value) {
                    _imageKey2 = value;
                    NotifyPropertyChanged("NodeImageKey2");
                }
            }
        }

        private string _imageKey3;
        public string NodeImageKey3
        {
            get { return _imageKey3; }
            set
            {
                if (_imageKey3 != value)
                {
                    _imageKey3 = value;
                    NotifyPropertyChanged("NodeImageKey3");
                }
            }
        }


        /// <summary>
        /// Reads the same _imageKey field as NodeImageKey, so both return the same value.
        /// </summary>
        public string ExpandNodeImageKey {
            get { return _imageKey; }
            private set {
                if (_imageKey != value) {
                    _imageKey = value;
                    NotifyPropertyChanged("ExpandNodeImageKey");
                }
            }
        }

        private string _caption;
        public string NodeCaption {
            get { return _caption; }
            set {
                if (_caption != value) {
                    _caption = value;
                    NotifyPropertyChanged("NodeCaption");
                }
            }
        }

        private string _hint;
        /// <summary>
        /// Can be set only inside the class, and from outside through UpdateHint; it raises
        /// NodeHint on every assignment.
        /// </summary>
        public string NodeHint {
            get { return _hint; }
            private set {
                _hint = value;
                NotifyPropertyChanged("NodeHint");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public string Error { get; private set; }

        /// <summary>
        /// Returns null, meaning no error, for any name without a validator; for NodeCaption it
        /// runs ValidateName with this node.
        /// </summary>
        public string this[string columnName] => _validationDictionary.ContainsKey(columnName) ? _validationDictionary[columnName](this) : null;



        /// <summary>
        /// Asks the node data, when it implements INodeRename, to validate the caption; a null
        /// result means the caption is accepted.
        /// </summary>
        string ValidateName(NodeViewData node)
        {
            var t = NodeData as GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface.INodeRename;
            if (t != null)
                return t.Validate(node.NodeCaption);
            return null;
        }

        object ICloneable.Clone() {
            return this.Clone();
        }

        /// <summary>
        /// Shallow copy: the clone shares the Nodes collection, Parent, NodeData, command list,
        /// validation dictionary and PropertyChanged subscribers with the original.
        /// </summary>
        public NodeViewData Clone() {
            return (NodeViewData)this.MemberwiseClone();
        }

        /// <summary>
        /// Клонирует ноду, и, опционально, все ее дочерние элементы
        /// </summary>
        /// <param name="cloneNodes">Клонировать в том числе и дочерние ноды?</param>
        /// <returns></returns>
        public NodeViewData Clone(bool cloneNodes) {
            // The clone gets its own Nodes collection object. With cloneNodes it is built from the
            // current children, which stay the same NodeViewData objects rather than copies;
            // otherwise it is empty.
            NodeViewData ret = (NodeViewData)this.MemberwiseClone();
            ret.Nodes = cloneNodes ? new AsyncObservableCollection<NodeViewData>(Nodes) : new AsyncObservableCollection<NodeViewData>();
            return ret;
        }

        ~NodeViewData() {
            NodeData = null;
            Parent = null;
            _commandList = null;
            NotifyPropertyChanged("CommandList");
            _validationDictionary = null;
            _nodes = null;
        }

        #region Node data

        /// <summary>
        /// Drives the commands and the INodeEnabled and INodeRename behaviour; a RootNodeData
        /// instance makes TreeNodeCreator give loaded children a null Parent.
        /// </summary>
        public ItemData NodeData;       //данные ноды

        public NodeProviderData ProviderData;

        #endregion

        #region Delegates

        private delegate string ValidationMethod(NodeViewData node);

        #endregion

        private AsyncObservableCollection<NodeViewData> _nodes;

        private NodeViewData _parent;

        private bool _isExpanded;

        private bool _isMultiSelect;

        /// <summary>
        /// Read by the constructor and by TreeNodeCreator.CreateNode to decide how Nodes is filled.
        /// </summary>
        public NodeStatus Status;

        private IDictionary<string, ValidationMethod> _validationDictionary;
    }
}
