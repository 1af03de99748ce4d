/*
 * Drives a dialog for creating, editing or viewing a user's login, password, comment, roles and
 * channels. Add, Edit and Watch load values through SetValue, which refreshes two pairs of trees
 * asynchronously; the first refresh of each right tree records the baseline lists.
 * CanApplyInternal enables ApplyCommand only when login and password pass validation, something
 * differs from the loaded state and at least one role is selected. ApplyInternal writes the fields
 * and the tree selections back to the user, saves it, evicts it from the client cache and raises
 * AfterSave and then OnApply. Dispose unsubscribes from the tree events before disposing the tree
 * models.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using Ninject;
using GARVOLIX.Client;
using GARVOLIX.Client.DataCaching;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.MarshalObjects.Validator.Security;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.ConfigSecurity.Tree;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.PopupWindow;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TwoTreeTransferingData;
using GARVOLIX.ViewModels.Utilities;

#endregion

namespace GARVOLIX.ViewModels.ConfigSecurity
{
    public class UserEditViewModel : EditEntityModelBase<clUser>, IUserEditViewModel, IWindowModalModel<clUser, Guid>, IDisposable
    {
        private string _login;

        private string _password;

        private string _comment;

        private const string PropertyLogin = "Login";

        public string Title 
        {
            get { return _title;}
            set
            {
                // Raises PropertyChanged only when the text actually changes.
                if (string.Equals(_title, value))
                    return;
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        private clUser _current;

        /// <summary>
        /// Baselines of the right-tree role and channel Guids, taken after the first refresh
        /// following SetValue; IsRolesChanged and IsChannelsChanged compare against them.
        /// </summary>
        private List<Guid> _initialRoles;
        private List<Guid> _initialChannels;

        private const string PropertyPassword = "Password";

        /// <summary>
        /// Set only when the password is watched and differs from the stored one on an edited user;
        /// it lets a password-only change enable Apply.
        /// </summary>
        private bool _isChangedPassword;

        private string _title;

        private DelegateCommand _applyCommand;

        public event EventHandler<AfterSaveEventArgs<clUser>> AfterSave;

        private MarshalObjects.Validator.Security.UserValidator userValidator = 
            new MarshalObjects.Validator.Security.UserValidator();

        public DelegateCommand ApplyCommand
        {
            get
            {
                // Created lazily on first access, so every later read returns the same command
                // instance.
                return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, CanApplyInternal, true));
            }
        }

        public DelegateCommand CloseCommand { get; private set; }

        public ITwoTreeTransferingDataVm RolesTransferingDataVm { get; private set; }

        public ITwoTreeTransferingDataVm ChannelsTransferingDataVm { get; private set; }

        private bool _isWatchPassword = true;

        public bool IsWatchPassword
        {
            get { return _isWatchPassword; }
            private set
            {
                _isWatchPassword = value;
                RaisePropertyChanged("IsWatchPassword");
            }
        }


        private bool _isCheckedPassword;

        public bool IsCheckedPassword
        {
            get { return _isCheckedPassword; }
            set
            {
                _isCheckedPassword = value;
                RaisePropertyChanged("IsCheckedPassword");
            }
        }

        // <summary>
        // Логин
        // </summary>
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;
                // Passes the stored login, or an empty string when no user is loaded, together
                // with the new value.
                SetEnableApply(_current != null ? _current.Login : string.Empty, value);
                RaisePropertyChanged(PropertyLogin);
            }
        }

        // <summary>
        // Пароль
        // </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                // Without a loaded user the Apply state is left alone.
                if (_current != null)
                    SetEnableApply(null, value);
                // While watching is off, a value containing a '\0' character keeps it off; any
                // other value switches watching on, so ApplyInternal will write the password.
                if (!IsWatchPassword && !_password.Contains('\0'))
                    IsWatchPassword = true;
                if (IsWatchPassword && _current != null && _current.IsEdited)
                    _isChangedPassword = !string.IsNullOrEmpty(_password) && !_current.CheckPassword(_password);
                RaisePropertyChanged(PropertyPassword);
            }
        }

        // <summary>
        // Описание
        // </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                // Compares against the stored comment, or an empty string when no user is loaded.
                SetEnableApply(_current != null ? _current.Comment : "", value);
                RaisePropertyChanged("Comment");
            }
        }

        private bool _isAdminUser;

        public bool IsAdminUser
        {
            get { return _isAdminUser; }
            private set
            {
                _isAdminUser = value; 
                RaisePropertyChanged("IsAdminUser");
            }
        }

        public event EventHandler OnApply;

        private bool _isAdd;

        public  bool IsAdd
        {
             get { return _isAdd ; }
             private set
            {
                _isAdd = value;
                RaisePropertyChanged("IsAdd");
            }
        }

        private string _passwordLabel;

        public string PasswordLabel
        {
            get { return _passwordLabel; }
            set
            {
                _passwordLabel = value;
                RaisePropertyChanged("PasswordLabel");
            }
        }
        
        // <summary>
        // Конструктор.
        // </summary>
        public UserEditViewModel(bool isReadOnly = false)
        {
            var treeLeftRoles = new TreeUserRolesVm(false) {VisibilityIcons = Visibility.Collapsed};
            var treeRightRoles = new TreeUserSelectedRolesVm(false){VisibilityIcons = Visibility.Collapsed};

            RolesTransferingDataVm = CreateTreeTransferingDataVm(treeLeftRoles, treeRightRoles,
                Resources.UserEditViewModel_LabelLeftTreeRoles, Resources.UserEditViewModel_LabelRightTreeRoles, isReadOnly);

            TreeViewControlBaseVm treeLeftChannels;
            // In read-only mode both channel trees show selected channels only.
            if (!isReadOnly)
                treeLeftChannels = new TreeUserChannelsVm() { VisibilityIcons = Visibility.Visible };
            else treeLeftChannels = new TreeUserSelectedChannelsVm() { VisibilityIcons = Visibility.Visible };
            var treeRightChannels = new TreeUserSelectedChannelsVm() { VisibilityIcons = Visibility.Visible };

            ChannelsTransferingDataVm = CreateTreeTransferingDataVm(treeLeftChannels, treeRightChannels,
                Resources.UserEditViewModel_LabelLeftTreeChannels, Resources.UserEditViewModel_LabelRightTreeChannels, isReadOnly);

            // Validation is turned off on the right channel tree only; the right role tree keeps
            // its default.
            ChannelsTransferingDataVm.RightTree.IsCheckValidation = false;
            // These handlers capture the initial selections that later change checks compare
            // against.
            RolesTransferingDataVm.RightTree.OnRefreshEnd += RolesRightTree_OnRefreshEnd;
            ChannelsTransferingDataVm.RightTree.OnRefreshEnd += ChannelsRightTree_OnRefreshEnd;
        }

        // <summary>
        // Возможность применить введенные данные.
        // </summary>
        private bool CanApplyInternal()
        {
            // For a new user IsEdited is false, so only role or channel changes can enable Apply;
            // in every case the right role tree must contain nodes.
            return _current != null &&
                   string.IsNullOrEmpty(Validate(PropertyLogin)) &&
                   string.IsNullOrEmpty(Validate(PropertyPassword)) &&
                   (
                       (_current.IsEdited && (_isChangedPassword || !string.Equals(_current.Login, Login) || !string.Equals(_current.Comment, Comment))) ||
                       IsRolesChanged() ||
                       IsChannelsChanged()
                   )
                && RolesTransferingDataVm.RightTree.HasNodes;
        } 

        // <summary>
        // Сохранить пользователя.
        // </summary>
        private void ApplyInternal()
        {
            _current.Login = Login;
            // When watching is off, or the box is empty, the stored password is kept unchanged.
            if (IsWatchPassword && Password != String.Empty)
            {
                _current.Password = Password;
            }
            _current.Comment = Comment;

            _current.Date = DateTime.Now;

            SetRoles(_current);
            SetChannels(_current);
            
            // Roles and channels are copied onto the user before Save so they are written with it.
            _current.Save();               
            // Dropping the cached copy makes later reads load the saved values.
            IoCClient.Instance.Get<IClientCache>().Remove(_current.Guid);
            if (AfterSave != null)
                AfterSave(this, new AfterSaveEventArgs<clUser>(_current));
            // Clearing the user makes CanApplyInternal return false until Add or Edit loads
            // another one.
            _current = null;
            if (OnApply != null)
                OnApply(this, EventArgs.Empty);
        }

        // <summary>
        // Страновить правую часть дерева на права.
        // </summary>
        private void SetRoles(clUser current)
        {
            var rightNodesRoles = RolesTransferingDataVm.RightTree.GetNodes<IRoleNode>();

            // The list is rebuilt from scratch, so roles moved out of the right tree are dropped.
            current.Roles = new List<Guid>();
            foreach (var roleNode in rightNodesRoles)
            {
                current.Roles.Add(((IRoleNode)roleNode.NodeData).GuidRole);
            }
        }

        /// <summary>
        /// Установить список доступных каналов.
        /// </summary>
        /// <param name="current">Объект, на который устанавливается список каналов.</param>
        private void SetChannels(clUser current)
        {
            // newChannels holds the user's channel list as it was before this call.
            List<Guid> newChannels = current.Channels;

            current.Channels = new List<Guid>();

            // A non-admin editor keeps channels it does not own itself. Example: the user had
            // {A,B,C} and the editor owns {A,B}; C is kept, and a right tree of {B,D} gives
            // {C,B,D}. For an admin the list is just the right tree.
            if (!CurrentUserHelper.IsCurrentUserAdmin())
            {
                var currentUserChannels = CurrentUserHelper.GetCurrentUser().Channels;
                var currentUserChannelsFromOtherPermissions = newChannels.Except(currentUserChannels);
                current.Channels.AddRange(currentUserChannelsFromOtherPermissions);
            }

            // Каналы.

            var rightNodesChannels = ChannelsTransferingDataVm.RightTree.GetNodes<INodeChannel>();
            var rightNodesChannelsList = rightNodesChannels.Select(chNode => 
                ((INodeChannel)chNode.NodeData).Channel)
                .ToList();
            current.Channels.AddRange(rightNodesChannelsList.Select(c => c.Guid));
        }

        // <summary>
        // Устанавливает указанные данные.
        // </summary>
        private void SetValue(Guid guid, String name, String password, String comment)
        {
            // Clearing the baselines lets the next OnRefreshEnd of each right tree record fresh
            // ones.
            _initialRoles = null;
            _initialChannels = null;

            // Each setter calls SetEnableApply and raises PropertyChanged.
            Login = name;
            Comment = comment;
            Password = password;
            
            var parames = new TreeCreateParameters();
            parames.Parameters.Add("SelectedRolesModule.SelectedUserGuid", guid);
            // Refreshes run asynchronously, so tree contents and baselines are not ready when this
            // method returns.
            RolesTransferingDataVm.LeftTree.RefreshAsync(parames);
            RolesTransferingDataVm.RightTree.RefreshAsync(parames);

            var parames2 = new TreeCreateParameters();
            parames2.Parameters.Add("SelectedRolesModule.SelectedUserGuid", guid);
            // Only the channel trees are told whether a new user is being added.
            parames2.Parameters.Add("SecurityPerimeterModule.IsAddUser", IsAdd);
            ChannelsTransferingDataVm.LeftTree.RefreshAsync(parames2);
            ChannelsTransferingDataVm.RightTree.RefreshAsync(parames2);

            // The built-in admin account's roles and channels cannot be moved between the trees.
            RolesTransferingDataVm.IsEnableButton = guid != ClientParameters.UserAdmin;
            ChannelsTransferingDataVm.IsEnableButton = guid != ClientParameters.UserAdmin;
            
            // Reset after the setters so a newly loaded user starts with no pending password
            // change.
            _isChangedPassword = false;
        }

        private bool IsRolesChanged()
        {
            // Compares the recorded baseline with the Guids currently in the right role tree.
            return !_initialRoles.ListsEquals(RightTreeRoles());
        }

        private List<Guid> RightTreeRoles()
        {
            return RolesTransferingDataVm.RightTree.GetNodes<IRoleNode>()
                .Select(n => ((RoleNodeData)n.NodeData).Guid)
                .ToList();
        }

        private bool IsChannelsChanged()
        {
            return !_initialChannels.ListsEquals(RightTreeChannels());
        }

        private List<Guid> RightTreeChannels()
        {
            return ChannelsTransferingDataVm.RightTree.GetNodes<INodeChannel>()
                .Select(chNode => ((INodeChannel)chNode.NodeData).Channel.Guid)
                .ToList();
        }

        private void RolesRightTree_OnRefreshEnd(object sender, EventArgs e)
        {
            // Later refreshes do not overwrite the baseline recorded after SetValue.
            if (_initialRoles == null)
                _initialRoles = RightTreeRoles();
        }

        private void ChannelsRightTree_OnRefreshEnd(object sender, EventArgs e)
        {
            if (_initialChannels == null)
                _initialChannels = RightTreeChannels();
        }

        // <summary>
        // Добавить.
        // </summary>
        public void Add()
        {
            // IsEdited is false here, so CanApplyInternal ignores login, comment and password
            // differences for a new user.
            _current = new clUser
            {
                Guid = Guid.NewGuid(),
                IsCreated = true,
                IsEdited = false
            };
            IsAdd = true;

            SetValue
            (
                _current.Guid,
                _current.Login,
                string.Empty,
                _current.Comment
            );

            // Set after SetValue because the property setters it calls go through SetEnableApply.
            _isEnableApply = false;
            IsCheckedPassword = false;
            // Watching is on, so the password typed for a new user is saved.
            IsWatchPassword = true;
            IsAdminUser = false;
        }

        // <summary>
        // Редактировать.
        // </summary>
        public void Edit(Guid guid)
        {
            _current = new clUser
                {Guid = guid};
            // Stored values are loaded before SetValue copies login and comment into the dialog.
            _current.LoadProperties();
            _current.SetEdited();
            IsAdd = false;


            SetValue
            (
                _current.Guid,
                _current.Login,
                String.Empty,
                _current.Comment
            );
            
            _isEnableApply = false;
            IsCheckedPassword = false;
            // Watching is off, so the empty password box does not overwrite the stored password
            // unless the user types a new one.
            IsWatchPassword = false;
            // The built-in admin account is flagged so the view can react to it.
            IsAdminUser = _current.Guid == ClientParameters.UserAdmin;
        }

        public void Watch(clUser obj)
        {
            IsAdd = false;
            // Only loads values into the dialog and refreshes the trees; it neither assigns
            // _current nor changes the watch flags.
            SetValue(obj.Guid, obj.Login, String.Empty, obj.Comment);
        }

        // <summary>
        // Множество проверок.
        // </summary>
        // <param name="property">Проверяемое свойство.</param>
        protected override string Validate(string property)
        {
            if (property == PropertyPassword)
            {
                PasswordValidator passwordValidator = new PasswordValidator();
                // Existing users get only the whitespace check, so an empty box passes; new users
                // get the full password validation.
                if (!_isAdd)
                    return GetError(passwordValidator.ValidateOnWhiteSpace(Password));
                return GetError(passwordValidator.Validate(Password));
            }

            if (property == PropertyLogin)
            {
                // Any property other than login and password has no validation here.
                return GetError(userValidator.ValidateLogin(Login));
            }

            return string.Empty;
        }

        public void Dispose()
        {
            // Each block unsubscribes before disposing and then nulls the property, so a second
            // Dispose call skips it.
            if (RolesTransferingDataVm != null)
            {
                RolesTransferingDataVm.RightTree.OnRefreshEnd -= RolesRightTree_OnRefreshEnd;
                RolesTransferingDataVm.Dispose();
                RolesTransferingDataVm = null;
            }
            if (ChannelsTransferingDataVm != null)
            {
                ChannelsTransferingDataVm.RightTree.OnRefreshEnd -= ChannelsRightTree_OnRefreshEnd;
                ChannelsTransferingDataVm.Dispose();
                ChannelsTransferingDataVm = null;
            }
        }
    }
}
