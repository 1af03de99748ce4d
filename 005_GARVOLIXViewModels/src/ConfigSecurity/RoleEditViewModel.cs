/*
 * Edits one role's name, comment and granted operations through a two-tree transfer control, with
 * the right tree holding what the role will be saved with. Add or Edit must run first: they set
 * _current and fill both trees through SetValue. Apply stays disabled while _current is null. The
 * move callbacks keep ChannelOnline in the right tree. ApplyInternal copies the edited values into
 * _current, saves it, raises AfterSave and OnApply, and clears _current. Dispose removes the two
 * callbacks hooked in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Validator.Security;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.ConfigSecurity.Tree;
using GARVOLIX.ViewModels.PopupWindow;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TwoTreeTransferingData;
using GARVOLIX.ViewModels.TwoTreeTransferingData.TransferingEventArgs;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.ConfigSecurity
{
    /// <summary>
    /// Edit model for one role: the right tree holds the operations granted to the role, and the
    /// role cannot be applied unless ChannelOnline is among them.
    /// </summary>
    public class RoleEditViewModel : EditEntityModelBase<clRole>, IRoleEditViewModel, IWindowModalModel<clRole, Guid>, IDisposable
    {
        /// <summary>
        /// Shared key for property-change notification and Validate, so the name error is found
        /// under the same name the view binds to.
        /// </summary>
        private const string propertyName = "Name";
        private readonly IRolesViewModel _rolesViewModel;
        private string _name;
        private string _comment;
        private string _title;

        /// <summary>
        /// Only ValidateName is used, from Validate; its result goes through GetError.
        /// </summary>
        private RoleValidator roleValidator = new RoleValidator();

        #region Data

        /// <summary>
        /// Stays null until Add or Edit, and is set back to null after a successful apply, which
        /// disables apply until the next Add or Edit.
        /// </summary>
        private clRole _current; //New or Edit role

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value)) return;

                _title = value;
                RaisePropertyChanged(() => Title);
            }
        } 

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // The value stored on _current is passed as the baseline for SetEnableApply; with
                // no current role the baseline is an empty string.
                SetEnableApply(_current != null ? _current.Name : "", value);
                RaisePropertyChanged(propertyName);
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;

                SetEnableApply(_current != null ? _current.Comment : "", value);
                RaisePropertyChanged("Comment");
            }
        }

        #endregion

        public RoleEditViewModel(IRolesViewModel rolesViewModel, bool isReadOnly=false)
        {
            _rolesViewModel = rolesViewModel;

            // isReadOnly goes straight to the transfer control.
            TwoTreeTransferingDataVm = CreateTreeTransferingDataVm(new TreeRoleActionVm(), 
                                                                   new TreeRoleSelectedAction(),
                                                                   Resources.RoleEditViewModel_LabelLeftTree,
                                                                   Resources.RoleEditViewModel_LabelRightTree, isReadOnly);

            // Both handlers are removed again in Dispose.
            TwoTreeTransferingDataVm.CanMoveLeftCallback += TwoTreeTransferingDataVm_CanMoveLeftCallback;
            TwoTreeTransferingDataVm.CustomMoveCallback += TwoTreeTransferingDataVm_CustomMoveCallback;
        }

        #region ITwoTreeTransferingDataVm
        /// <summary>
        /// Moving left removes operations from the role. A group with exactly one child is judged
        /// by that child, so it cannot carry ChannelOnline out. Larger groups pass here and are
        /// split in the custom move.
        /// </summary>
        private void TwoTreeTransferingDataVm_CanMoveLeftCallback(object sender, CanMoveCallbackEventArgs args)
        {
            // Collects the nodes to check for ChannelOnline. A group with two or more children
            // adds nothing, so it passes this check and is split in the custom move.
            var selectedNodes = new List<NodeViewData>();

            foreach (var nodeViewData in args.SelectedNodes)
            {
                if (nodeViewData.NodeData is IActionData)
                {
                    selectedNodes.Add(nodeViewData);
                    continue;
                }

                if (nodeViewData.NodeData is GroupActionData && nodeViewData.Nodes.Count == 1)
                {
                    // A one-child group is judged by its child; if that child is ChannelOnline,
                    // the whole left move is refused.
                    selectedNodes.AddRange(nodeViewData.Nodes);
                }
            }

            // Действия можно двигать только когда нет выбраного передвигаемого ChannelOnline
            args.CanMove = !HasOnlineAction(selectedNodes);
        }

        private void TwoTreeTransferingDataVm_CustomMoveCallback(object sender, CustomMoveCallbackEventArgs args)
        {
            // MoveAll takes every top node of the source tree; otherwise only the selected nodes
            // are moved.
            var selectedNodes = args.MoveAll
                            ? args.Source.GetTopNodes().ToList()
                            : args.Source.SelectedNodeViewDatas.ToList();

            // Adding operations to the role has no restriction, so every node moves as is.
            if (args.IsLeftToRight)
            {
                foreach (var nodeViewData in selectedNodes)
                {
                    MoveNode(args.Source, args.Destination, nodeViewData);
                }

                return;
            }

            foreach (var nodeViewData in selectedNodes)
            {
                // A ChannelOnline action node fails this test, and because its data is not a
                // GroupActionData it hits the continue below, so it stays where it is.
                var actionData = nodeViewData.NodeData as IActionData;

                // A single ChannelOnline action node is never moved back.
                if (actionData != null && actionData.Operation != MarshalSecurityOperation.ChannelOnline)
                {
                    MoveNode(args.Source, args.Destination, nodeViewData);
                    continue;
                }

                var groupActionData = nodeViewData.NodeData as GroupActionData;

                // Nodes that are neither actions nor groups are skipped.
                if (groupActionData == null) continue;

                // if nodeViewData.Nodes has onlineactions
                if (HasOnlineAction(nodeViewData.Nodes))
                {
                    // Moves every child except ChannelOnline, so the group stays in the right tree
                    // holding it. ToList is needed because the children are removed during the
                    // loop.
                    foreach (var node in nodeViewData.Nodes.Where(n => !HasOnlineAction(n)).ToList())
                    {
                        MoveNode(args.Source, args.Destination, node);
                    }

                    // The group stays in the right tree, so its multi-select flag is cleared here,
                    // as MoveNode does for moved nodes.
                    nodeViewData.IsMultiSelect = false;
                }
                else
                {
                    // A group without ChannelOnline moves whole.
                    MoveNode(args.Source, args.Destination, nodeViewData);
                }
            }
        }

        private void MoveNode(ITreeViewControlVm source, ITreeViewControlVm destination,
                              NodeViewData node)
        {
            // node2 is the same object as node; the flag change is visible through both.
            var node2 = node;
            node2.IsMultiSelect = false;

            // The node is added to the destination first and only then removed from the source.
            destination.AddOrUpdate(node2);
            source.RemoveNode(node, true);
        }

        #endregion

        #region Check online action
        private bool HasOnlineAction(NodeViewData node)
        {
            // Expects NodeData to implement IActionData. Callers pass only action nodes: filtered
            // action nodes, group children, or GetNodes<IActionData> results.
            return ((IActionData)node.NodeData).Operation == MarshalSecurityOperation.ChannelOnline;
        }

        private bool HasOnlineAction(IEnumerable<NodeViewData> nodes)
        {
            // An empty sequence gives false.
            return nodes.Any(HasOnlineAction);
        }
        #endregion

        #region Save

        /// <summary>
        /// Apply needs a valid name, a non-empty right tree, and at least one ChannelOnline action
        /// in it.
        /// </summary>
        private bool CanApplyInternal()
        {
            // Example: a valid name and a right tree holding only a ChannelAudio-type action gives
            // false; adding ChannelOnline to it gives true. A Watch-only model has _current null
            // and always gives false.
            return _current != null && string.IsNullOrEmpty(Validate(propertyName)) && TwoTreeTransferingDataVm.RightTree.HasNodes && HasOnlineAction(TwoTreeTransferingDataVm.RightTree.GetNodes<IActionData>());
        }

        private void ApplyInternal()
        {
            // _current is still set here, because ApplyCommand can only run when CanApplyInternal
            // saw it non-null.
            _current.Name = Name;
            _current.Comment = Comment;
            // Operations must be rebuilt before Save so the saved role carries the right-tree
            // contents.
            AddSecurityAction(_current);
            _current.Save();

            if (AfterSave != null)
            {
                // Handlers get the saved role before _current is cleared.
                AfterSave(this, new AfterSaveEventArgs<clRole>(_current));
            }
            _current = null;

            if (OnApply != null)
            {
                OnApply(this, EventArgs.Empty);
            }
        }

        private void AddSecurityAction(clRole role)
        {
            // Обноовляем AccessType role.Operations
            role.Operations = new List<MarshalSecurityOperation>();

            // У нас нет выбраных ролей
            if (TwoTreeTransferingDataVm.SelectedRightTree == null || TwoTreeTransferingDataVm.SelectedRightTree.Count == 0)
            {
            }
            else
            {
                // Only the children of each node in SelectedRightTree are read, so a selected node
                // contributes its child actions, not itself.
                foreach (var selectedNode in TwoTreeTransferingDataVm.SelectedRightTree)
                {
                    // У нас выбрано действие
                    foreach (var actionsData in selectedNode.Nodes)
                    {
                        var actionData = actionsData.NodeData as IActionData;

                        // Добавляем в модель данных выбранный AccessType
                        if (actionData != null)
                        {
                            // Adds to _current.Operations, the list created above, because the
                            // only caller passes _current as role.
                            _current.Operations.Add(actionData.Operation);
                        }
                    }
                }
            }
        }

        #endregion

        private void SetValue(Guid guidRole, string name, string comment, List<MarshalSecurityOperation> operations = null)
        {
            // These setters go through SetEnableApply, which is why Add and Edit reset
            // _isEnableApply afterwards.
            Name = name;
            Comment = comment;

            // Refresh left and right tree
            // clean trees
            TwoTreeTransferingDataVm.LeftTree.Clear();
            // Both trees are cleared before the refresh so no nodes from a previously loaded role
            // remain.
            TwoTreeTransferingDataVm.RightTree.Clear();

            // refresh trees
            var parameters = new TreeCreateParameters();
            // Both trees get the same parameters: the role's operation list (null when none is
            // given) and the role guid.
            parameters.Parameters.Add("SelectedActionModule.Actions", operations);
            parameters.Parameters.Add("SelectedActionModule.SelectedRoleGuid", guidRole);

            TwoTreeTransferingDataVm.LeftTree.RefreshAsync(parameters);
            TwoTreeTransferingDataVm.RightTree.RefreshAsync(parameters);
        }

        public void Add()
        {
            _current = new clRole
                {
                    Guid = Guid.NewGuid(),
                    IsCreated = true,
                    IsEdited = false
                };
            // The trees are built for Guid.Empty rather than the new guid, with ChannelOnline
            // preselected, so a new role starts in an appliable state apart from its name.
            SetValue(System.Guid.Empty, "", "", new List<MarshalSecurityOperation>{MarshalSecurityOperation.ChannelOnline});

            // Overrides whatever the Name and Comment setters in SetValue decided, so a freshly
            // opened form starts with apply off.
            _isEnableApply = false;
        }

        public void Edit(Guid guid)
        {
            // LoadProperties must run before Name, Comment and Operations are read for SetValue
            // below.
            _current = new clRole {Guid = guid};
            _current.LoadProperties();
            _current.SetEdited();

            SetValue(_current.Guid, _current.Name, _current.Comment, _current.Operations);

            _isEnableApply = false;
        }

        public void Watch(clRole obj)
        {
            // Leaves _current untouched, so on a model with no Add or Edit the role can be shown
            // but not applied.
            SetValue(obj.Guid, obj.Name, obj.Comment, obj.Operations);
        }

        #region Dispose 

        public event EventHandler<AfterSaveEventArgs<clRole>> AfterSave;

        private DelegateCommand _applyCommand;
        public DelegateCommand ApplyCommand
        {
            get
            {
                // Created on first access with CanApplyInternal as its can-execute check.
                return _applyCommand ?? (_applyCommand =
                    new DelegateCommand(ApplyInternal, CanApplyInternal));
            }
        }

        /// <summary>
        /// Закрытие окна
        /// </summary>
        public DelegateCommand CloseCommand { get; private set; }

        public event EventHandler OnApply;

        #endregion

        #region ITwoTreeTransferingDataVm
        public ITwoTreeTransferingDataVm TwoTreeTransferingDataVm { get; private set; }
        #endregion

        protected override string Validate(string property)
        {
            if (property == propertyName)
            {
                // Only the name is validated; an empty result means valid, which CanApplyInternal
                // relies on.
                return GetError(roleValidator.ValidateName(Name));
            }

            // Every other property is reported as error-free.
            return string.Empty;
        }

        public void Dispose()
        {
            // Unhooking both callbacks means the transfer control no longer holds this model
            // through its handlers.
            if (TwoTreeTransferingDataVm != null)
            {
                TwoTreeTransferingDataVm.CanMoveLeftCallback -= TwoTreeTransferingDataVm_CanMoveLeftCallback;
                TwoTreeTransferingDataVm.CustomMoveCallback -= TwoTreeTransferingDataVm_CustomMoveCallback;
            }
        }
    }
}
