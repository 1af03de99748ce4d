/*
 * Grid view model that lists users with their comment, roles, operations and allowed channels and
 * handles adding, editing and deleting them. Rows are loaded from clUser.GetAll in Initialization
 * and then kept current by UserChanged events from the event producer and by the AfterSave
 * callback of the edit dialog. The edit and delete commands check the selected row and whether the
 * logged-in user is the admin user before they allow anything. Dispose has to be called to drop
 * the event subscription and, if Initialization ran, the main window user-change handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Client;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSecurity;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.Helpers;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.PopupWindow;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.ConfigSecurity
{
    public class UsersViewModel : GridViewModelBase<UsersGridHelper>, IEventConsumer, IDisposable, IUsersViewModel, ITabHeader
    {
        /// <summary>
        /// Subscription taken in the constructor that routes incoming events to ConsumeEvent; it is
        /// released in Dispose.
        /// </summary>
        private readonly EventSubscription _eventProducer;

        private bool _isRolesInitializated;
        private bool _isChannelsInitializated;
        /// <summary>
        /// Guards Initialization so the main window handler is attached only once, and tells
        /// Dispose whether there is a handler to detach.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// True when the logged-in user's Guid equals ClientParameters.UserAdmin; recomputed
        /// whenever the main window reports a user change and read by the EditCommand check.
        /// </summary>
        private bool _isCurrentAdmin;
        private string _titleGrid;

        public string TitleGrid
        {
            get { return _titleGrid; }
            set
            {
                // Equal values return early so PropertyChanged is not raised when nothing changed.
                if (string.Equals(_titleGrid, value))
                    return;

                _titleGrid = value;
                RaisePropertyChanged(() => TitleGrid);
            }
        }

        public UsersViewModel()
        {
            _eventProducer = EventProducer.Instance.Subscribe(this);

            // Five columns; the four after Login use the custom column type with the same
            // SettingName.
            Columns = new ObservableCollection<Column>()
                {
                    new Column()
                        {
                            FieldName = "Login",
                            Header = Resources.UserViewModel_Table_Name,
                            MinWidth = 210
                        },
                    new Column()
                        {
                            FieldName = "Comment",
                            Header = Resources.UserViewModel_Table_Comment,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 260
                        },
                    new Column()
                        {
                            FieldName = "Roles",
                            Header = Resources.UserEditViewModel_LabelRightTreeRoles,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 210
                        },
                    new Column()
                        {
                            FieldName = "Operations",
                            Header = Resources.RolesControl_Action,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 180
                        },
                    new Column()
                        {
                            FieldName = "AllowedChannels",
                            Header = Resources.UserEditViewModel_LabelRightTreeChannels,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 200
                        }
                };

            // Sets _isCurrentAdmin before any command can evaluate whether it may run.
            UpdateCurrentUserProperties();

            TitleGrid = Resources.UsersViewModel_TitleGrid;
        }

        #region UserAddEdit

        /// <summary>
        /// Raised by CreateOrUpdate with the prepared dialog; showing it is left to the subscriber,
        /// and with no subscriber the dialog is disposed without being shown.
        /// </summary>
        public event EventHandler<UserAddEditDialogShowEventArgs> OnUsersAddEditWindowShow;

        /// <summary>
        /// Handles a saved user: a user not yet in Source gets a new row that becomes the only
        /// selected item, while an existing row is refreshed in place.
        /// </summary>
        private void UserEditViewModel_AfterSave(object sender, AfterSaveEventArgs<clUser> e)
        {
            // Rows are matched with clUser.Equals, so whether a saved user counts as new depends
            // on that comparison and not on the row object.
            var findedUser = Source.FirstOrDefault(userGrid => userGrid.User.Equals(e.Object));

            if (findedUser == null)
            {
                var addedUserGridHelper = new UsersGridHelper(e.Object);

                Source.Add(addedUserGridHelper);
                SelectedItems.Clear();
                SelectedItems.Add(addedUserGridHelper);
                SelectedItem = addedUserGridHelper;
            }
            else
            {
                // Removing and reinserting at the same index keeps the row's position while bound
                // views receive the row as a replaced item.
                var index = Source.IndexOf(findedUser);
                Source.RemoveAt(index);
                findedUser.RefreshGrid();
                Source.Insert(index, findedUser);
                SelectedItems.Clear();
                var usrh = new UsersGridHelper(e.Object);
                SelectedItem = usrh;
            }
        }

        #endregion

        private void MainWindowVm_OnUserChanged(object sender, EventArgs e)
        {
            UpdateCurrentUserProperties();
        }

        /// <summary>
        /// Returns true when roles or channels differ in either direction or when login or comment
        /// differ. Except is a one-way set difference, so both directions are needed: old roles {A,
        /// B} against new {A} give {B} one way and nothing the other way, which still yields true.
        /// Duplicates are ignored, so {A, A} against {A} counts as unchanged.
        /// </summary>
        private bool NeedRefresh(clUser exist, clUser userData)
        {
            return ((exist.Roles.Except(userData.Roles)).ToList().Count > 0 ||
                    (userData.Roles.Except(exist.Roles)).ToList().Count > 0 ||
                    (exist.Channels.Except(userData.Channels)).ToList().Count > 0 ||
                    (userData.Channels.Except(exist.Channels)).ToList().Count > 0 ||
                     exist.Login != userData.Login)
                   || exist.Comment != userData.Comment;
        }

        #region Commands

        private DelegateCommand _addCommand;

        public DelegateCommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal));
            }
        }

        /// <summary>
        /// Opens the add or edit dialog: Guid.Empty selects add mode with the password label, and
        /// any other Guid loads that user for editing with the new-password label.
        /// </summary>
        void CreateOrUpdate(Guid guid)
        {
            var dialog = new UserEditViewModel(false);
            // AfterSave is handled only while the show event runs; the handler is detached before
            // the dialog is disposed, so later saves from this dialog are not seen.
            dialog.AfterSave += UserEditViewModel_AfterSave;

            if (guid == Guid.Empty)
            {
                dialog.Title = Resources.UserViewModel_HeaderWindowAdd;
                dialog.PasswordLabel = Resources.UserViewModel_Table_Password;
                dialog.Add();
            }
            else
            {
                dialog.Title = Resources.UserViewModel_HeaderWindowEdit;
                dialog.PasswordLabel = Resources.UserViewModel_Table_NewPassword;
                dialog.Edit(guid);
            }
            if (OnUsersAddEditWindowShow != null)
            {
                OnUsersAddEditWindowShow(this, new UserAddEditDialogShowEventArgs(dialog));
            }
            dialog.AfterSave -= UserEditViewModel_AfterSave;
            dialog.Dispose();
            dialog = null;
        }

        void AddInternal()
        {
            CreateOrUpdate(Guid.Empty);
        }

        private DelegateCommand _editCommand;

        public DelegateCommand EditCommand
        {
            get
            {
                // Edit needs a selected row, and the admin user's row can only be edited when the
                // logged-in user is that admin.
                return _editCommand ??
                    (_editCommand = new DelegateCommand(EditInternal, () => (SelectedItem != null) && ((SelectedItem.User.Guid != ClientParameters.UserAdmin) || _isCurrentAdmin)));
            }
        }

        void EditInternal()
        {            
            CreateOrUpdate(SelectedItem.User.Guid);

        }

        #endregion
        
        #region RemoveConfirm

        private DelegateCommand _removeConfirmCommand;

        public DelegateCommand RemoveConfirmCommand
        {
            get
            {
                // The admin user's row can never be deleted from this grid, whoever is logged in.
                return _removeConfirmCommand ??
                    (_removeConfirmCommand = new DelegateCommand(RemoveConfirmInternal, () => (SelectedItem != null) && (SelectedItem.User.Guid != ClientParameters.UserAdmin)));
            }
        }

        /// <summary>
        /// Asks for confirmation, marks the selected user deleted and saves. If saving throws, the
        /// error is shown and logged and the deleted mark is reset, leaving the row in place; only
        /// a successful save removes the row and clears the selection.
        /// </summary>
        void RemoveConfirmInternal()
        {
            var mes = string.Format(Resources.UserViewModel_DeleteConfirm, SelectedItem.Login);
            var res = MessageBoxTask.RunTask(mes, true);
            if (res == DialogResultForm.Cancel) return;            
            SelectedItem.User.LoadProperties();
            SelectedItem.User.SetDeleted();
            try
            {
                SelectedItem.User.Save();
            }
            catch (Exception e)
            {
                MessageBoxTask.RunTask(e.Message, false);
                Logger.Error(e.Message + "Error in UsersViewModel.RemoveConfirmInternal() when save Selected item");
                SelectedItem.User.ResetDeleted();
                return;
            }
            Source.Remove(SelectedItem);
            SelectedItem = null;
        }

        #endregion

        /// <summary>
        /// Recomputes _isCurrentAdmin by comparing the current user's Guid with
        /// ClientParameters.UserAdmin.
        /// </summary>
        private void UpdateCurrentUserProperties()
        {
            CurrentUserHelper.GetCurrentLogin();
            _isCurrentAdmin = CurrentUserHelper.GetCurrentUserGuid() == ClientParameters.UserAdmin;
        }

        #region Class members implementation

        /// <summary>
        /// Safe to call repeatedly: the user-change handler is attached on the first call only,
        /// while the rows are reloaded on every call.
        /// </summary>
        public void Initialization()
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
                var mainWindowVm = IoCServiceViewModels.Instance.Get<IMainWindowViewModel>();
                mainWindowVm.OnUserChanged += MainWindowVm_OnUserChanged;
            }

            RefreshContent();
        }

        private void RefreshContent()
        {
            // Clearing first makes a reload replace the rows instead of appending duplicates.
            Source.Clear();
            foreach (var item in clUser.GetAll())
            {
                Source.Add(new UsersGridHelper(item));
            }
        }

        public string Header
        {
            get { return Resources.AppMenuItemListVm_AccountsVm_Users; }
        }

        #endregion

        #region IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Dispatches UserChanged events to UserChangedExecute.
            eventData.Consume<UserChanged>(UserChangedExecute);
        }

        /// <summary>
        /// Applies a user change to the grid: an undeleted user not in Source is added, an
        /// undeleted known user is redrawn only when NeedRefresh reports a difference, and a
        /// deleted known user is removed; a deleted unknown user changes nothing.
        /// </summary>
        private void UserChangedExecute(EventDataBase eventData)
        {
            var userChangedEvent = eventData as UserChanged;

            if (userChangedEvent == null)
                return;

            var userData = new clUser(userChangedEvent.User);

            var findedUser = Source.FirstOrDefault(userGrid => userGrid.User.Equals(userData));
            if (!userData.IsDeleted)
            {
                if (findedUser == null)
                {
                    Source.Add(new UsersGridHelper(userData));
                    userData.ResetCreated();
                }
                else
                {
                    if (NeedRefresh(findedUser.User, userData))
                    {
                        var index = Source.IndexOf(findedUser);
                        Source.RemoveAt(index);
                        findedUser.RefreshGrid();
                        Source.Insert(index, findedUser);
                    }
                }
            }
            else
            {
                if (findedUser != null)
                {
                    Source.Remove(findedUser);
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposes the event subscription first, then detaches the main window handler only if
        /// Initialization attached it.
        /// </summary>
        public void Dispose()
        {
            _eventProducer.Dispose();
            if (_isInitialized)
            {
                var mainWindowVm = IoCServiceViewModels.Instance.Get<IMainWindowViewModel>();
                mainWindowVm.OnUserChanged -= MainWindowVm_OnUserChanged;
            }
        }
    }
}
