/*
 * Backs the roles grid. It loads every role into Source, offers add, edit and delete commands, and
 * keeps the rows in step with both local saves and role-change events from the event producer. Add
 * and edit go through CreateOrUpdate, which builds a fresh RoleEditViewModel, raises
 * OnRolesAddEditWindowShow so a view can show it, and updates the grid through
 * RoleEditViewModel_AfterSave once the role is saved. Deletion has two paths: a message-box
 * confirmation in RemoveConfirmInternal, and a modal flag, IsModalConfirmDelete, that works with
 * RemoveCommand. Edit and delete are blocked for the admin and external roles and for any role the
 * current user holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSecurity;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.Helpers;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.PopupWindow;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.ViewModels.ConfigSecurity
{
    public class RolesViewModel : GridViewModelBase<RolesGridHelper>, IEventConsumer, IDisposable, IRolesViewModel, IWindowContentModel<clRole, Guid>, ITabHeader
    {
        /// <summary>
        /// Subscription handle from EventProducer, kept so that Dispose can stop delivery of
        /// ConsumeEvent calls to this instance.
        /// </summary>
        private readonly EventSubscription _eventProducer;

        #region Constructors
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public RolesViewModel()
        {
            // Because the subscription is made in the constructor, RoleChanged events may be
            // handled before Initialization has loaded Source.
            _eventProducer = EventProducer.Instance.Subscribe(this);

            #region Создание редактирования роли пользователя

            // Shared editor exposed through the RoleEditViewModel property. CreateOrUpdate does
            // not use it and builds its own instance for each dialog, but saves made through this
            // one still reach the same AfterSave handler.
            RoleEditViewModel = new RoleEditViewModel(this, false);
            RoleEditViewModel.AfterSave += RoleEditViewModel_AfterSave;

            #endregion

            Columns = new ObservableCollection<Column>
                {
                    new Column {FieldName = "Name", Header = Resources.RolesViewModel_Table_Name, MinWidth = 210},
                    new Column
                        {
                            FieldName = "Comment",
                            Header = Resources.RolesViewModel_Table_Comment,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 260
                        },
                    new Column
                        {
                            FieldName = "Operations",
                            Header = Resources.RolesControl_Action,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 180
                        },
                    new Column
                        {
                            FieldName = "UsersNames",
                            Header = Resources.RolesControl_Users,
                            SettingName = "Comment",
                            Settings = ColumnType.Custom,
                            MinWidth = 210
                        }
                };

            TitleGrid = Resources.RolesViewModel_TitleGrid;
        }
        #endregion

        /// <summary>
        /// Raised by CreateOrUpdate with the prepared editor. A handler must finish with that
        /// editor before returning, because the editor is disposed right after the event.
        /// </summary>
        public event EventHandler<RoleAddEditDialogShowEventArgs> OnRolesAddEditWindowShow;

        /// <summary>
        /// Applies a saved role to the grid. Rows are matched by clRole.Equals. A role not yet in
        /// Source is appended and made the single selection; an existing row is refreshed in place.
        /// </summary>
        private void RoleEditViewModel_AfterSave(object sender, AfterSaveEventArgs<clRole> e)
        {
            RolesGridHelper oldRoleGrid = Source.FirstOrDefault(roleGrid => roleGrid.Role.Equals(e.Object));

            if (oldRoleGrid == null)
            {
                RolesGridHelper newRoleGrid = new RolesGridHelper(e.Object);
                Source.Add(newRoleGrid);
                SelectedItems.Clear();
                SelectedItems.Add(newRoleGrid);
                
                SelectedItem = newRoleGrid;

                return;
            }

            // Removing and reinserting at the same index makes the collection report a change, so
            // the grid redraws the refreshed row without moving it. For example, a row at index 3
            // stays at index 3.
            int indexOld = Source.IndexOf(oldRoleGrid);
            Source.RemoveAt(indexOld);

            oldRoleGrid.RefreshGrid();

            Source.Insert(indexOld, oldRoleGrid);
            // Selection is cleared, and SelectedItem is set to a new helper built from the saved
            // role rather than to the reinserted row.
            SelectedItems.Clear();
            RolesGridHelper role = new RolesGridHelper(e.Object);
            SelectedItem = role;

        }
        #region Command AddCommand

        private DelegateCommand _addCommand;

        public DelegateCommand AddCommand
        {
            // The command is created on first access and then reused; adding is always allowed.
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal)); }
        }

        private bool CanAddInternal()
        {
            return true;
        }

        /// <summary>
        /// Guid.Empty means a new role; any other value is the role to load for editing.
        /// </summary>
        private void CreateOrUpdate(Guid guid)
        {
            RoleEditViewModel vm = new RoleEditViewModel(this, false);
            vm.AfterSave += RoleEditViewModel_AfterSave;

            if (guid == Guid.Empty)
            {
                vm.Title = Resources.RoleViewModel_HeaderWindowAdd;
                vm.Add();
            }
            else
            {
                vm.Title = Resources.RoleViewModel_HeaderWindowEdit;
                vm.Edit(guid);
            }

            // With no subscriber, the editor is prepared and then released at once.
            if (OnRolesAddEditWindowShow != null)
            {
                OnRolesAddEditWindowShow(this, new RoleAddEditDialogShowEventArgs(vm));
            }

            // Removing the handler before Dispose means the discarded editor no longer holds a
            // reference to this view model.
            vm.AfterSave -= RoleEditViewModel_AfterSave;
            vm.Dispose();
            vm = null;

        }

        private void AddInternal()
        {
            CreateOrUpdate(Guid.Empty);
        }

        #endregion

        #region Command EditCommand

        private DelegateCommand _editCommand;

        public DelegateCommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, CanEditInternal)); }
        }

        private bool CanEditInternal()
        {
            // Editing needs a selection. It is refused for the admin and external roles, and for
            // roles the current user belongs to (see CheckAccessAction).
            return SelectedItem != null
                   &&
                   SelectedItem.Role.Guid != ClientParameters.RoleAdmin
                   &&
                   SelectedItem.Role.Guid != ClientParameters.ExternalRole
                   &&
                   CheckAccessAction(SelectedItem.Role.Guid);
        }

        private void EditInternal()
        {
            CreateOrUpdate(SelectedItem.Role.Guid);
        }
        #endregion

        #region Command RemoveConfirmCommand

        private DelegateCommand _removeConfirmCommand;

        public DelegateCommand RemoveConfirmCommand
        {
            get
            {
                return _removeConfirmCommand ??
                       (_removeConfirmCommand = new DelegateCommand(RemoveConfirmInternal, CanRemoveConfirmInternal));
            }
        }

        private bool CanRemoveConfirmInternal()
        {
            // Same rule as CanEditInternal.
            return SelectedItem != null
                   &&
                   SelectedItem.Role.Guid != ClientParameters.RoleAdmin
                   &&
                   SelectedItem.Role.Guid != ClientParameters.ExternalRole
                   &&
                   CheckAccessAction(SelectedItem.Role.Guid);
        }

        private bool _isModalConfirmDelete;

        /// <summary>
        /// Deletes the selection after a message-box confirmation. A role that still has users is
        /// not deleted; only a notice is shown.
        /// </summary>
        private void RemoveConfirmInternal()
        {
         
            if (SelectedItem.Role.HasAnyUser())
            {
                MessageBoxTask.RunTask(string.Format(Resources.RolesViewModel_TextConfirmCommandSingleUser, SelectedItem.Role.Name, Environment.NewLine));
                return;
            }

            TextConfirmCommand = string.Format(Resources.RolesViewModel_TextConfirmCommand, SelectedItem.Role.Name,
                                         Environment.NewLine);

            if (MessageBoxTask.RunTask(TextConfirmCommand, true) == DialogResultForm.Cancel)
            {
                return;
            }

            // Edit flags are dropped so that the save carries only the deletion.
            SelectedItem.Role.ResetEdited();
            SelectedItem.Role.SetDeleted();
            try
            {

                // On failure the deleted flag is reset and the row stays in Source, so the grid
                // still matches the stored role.
                SelectedItem.Role.Save();
            }
            catch (Exception ex)
            {
                MessageBoxTask.RunTask(ex.Message);
                Logger.Error(ex.Message + "Error in UsersViewModel.RemoveConfirmInternal() when save Selected item");
                SelectedItem.Role.ResetDeleted();
                return;
            }
            // The row is removed only after a successful save.
            Source.Remove(SelectedItem);
            SelectedItem = null;

        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string _titleGrid;

        public string TitleGrid
        {
            get { return _titleGrid; }
            set
            {
                _titleGrid = value;
                RaisePropertyChanged("TitleGrid");
            }
        }

        private string _textConfirmCommand;

        public string TextConfirmCommand
        {
            get { return _textConfirmCommand; }
            set
            {
                _textConfirmCommand = value;
                RaisePropertyChanged("TextConfirmCommand");
            }
        }
        #endregion

        #region Command RemoveCommand

        /// <summary>
        /// Closes the modal delete confirmation without deleting; RemoveCommand is the confirming
        /// side of that dialog.
        /// </summary>
        private DelegateCommand _closeConfirmCommand;

        public DelegateCommand CloseConfirmCommand
        {
            get
            {
                return _closeConfirmCommand ??
                       (_closeConfirmCommand = new DelegateCommand(() => { IsModalConfirmDelete = false; }));
            }
        }

        private DelegateCommand _removeCommand;

        public DelegateCommand RemoveCommand
        {
            get { return _removeCommand ?? (_removeCommand = new DelegateCommand(RemoveInternal, CanRemoveInternal)); }
        }

        private bool CanRemoveInternal()
        {
            return SelectedItem != null
                   &&
                   SelectedItem.Role.Guid != ClientParameters.RoleAdmin
                   &&
                   SelectedItem.Role.Guid != ClientParameters.ExternalRole
                   &&
                   CheckAccessAction(SelectedItem.Role.Guid);
        }

        /// <summary>
        /// Deletes the selected role without checking its users. Properties are loaded first so the
        /// role is complete when saved. Whether the save succeeds or fails, the finally block
        /// closes the modal confirmation; on failure the row stays in the grid and the error
        /// message is shown.
        /// </summary>
        private void RemoveInternal()
        {
            if (SelectedItem == null)
            {
                return;
            }

            try
            {
                SelectedItem.Role.LoadProperties();

                SelectedItem.Role.SetDeleted();

                SelectedItem.Role.Save();

                Source.Remove(SelectedItem);
                SelectedItem = null;
            }
            catch (Exception ex)
            {
                IsModalConfirmDelete = false;
                MessageBoxTask.RunTask(ex.Message);
            }
            finally
            {
                IsModalConfirmDelete = false;
            }
        }

        #endregion

        /// <summary>
        /// проверка - является ли текущий пользователь владельцем ролей, которые выбраны
        /// </summary>
        private bool CheckAccessAction(Guid role)
        {
            // Looks up the current user by login on every call. The result is true only when that
            // user's roles do not include the given role, so the edit and delete commands stay
            // disabled for a role the user holds.
            clUser user = clUser.GetByLogin(ClientParameters.UserContext.UserLogin);
            return !user.Roles.Contains(role);
        }

        /// <summary>
        /// Called only from RoleChangedExecute, so that an edited role whose data did not change
        /// does not cause its row to be redrawn.
        /// </summary>
        private bool NeedRefresh(clRole exist, clRole roleData)
        {
            // Except is checked both ways: operations or users added or removed in roleData
            // count as a change, as do a different name or comment.
            return (exist.Operations.Except(roleData.Operations).ToList().Count > 0
                   ||
                   roleData.Operations.Except(exist.Operations).ToList().Count > 0
                   ||
                   exist.Users.Except(roleData.Users).ToList().Count > 0
                   ||
                   roleData.Users.Except(exist.Users).ToList().Count > 0
                    || exist.Name != roleData.Name)
                   ||
                   exist.Comment != roleData.Comment;

        }
        #region ITab Members

        /// <summary>
        /// Loads the grid from the stored roles through RefreshContent.
        /// </summary>
        public void Initialization()
        {
            //загружаем контент пользователя
            RefreshContent();
        }

        public string Header
        {
            get { return Resources.AppMenuItemListVm_AccountsVm_Roles; }
        }
        #endregion

        /// <summary>
        /// Получает состояние о необходимости отображения модального подтверждения удаления
        /// </summary>
        public bool IsModalConfirmDelete
        {
            get { return _isModalConfirmDelete; }
            set
            {
                _isModalConfirmDelete = value;
                RaisePropertyChanged("IsModalConfirmDelete");
            }
        }

        public IRoleEditViewModel RoleEditViewModel { get; private set; }

        #region приватные

        /// <summary>
        /// Обновляет коллекцию отображаемых ролей
        /// </summary>
        private void RefreshContent()
        {
            // Rebuilds from scratch: Source is cleared and one row is added per role from
            // clRole.GetAll, so previously selected helper objects no longer belong to Source.
            Source.Clear();

            foreach (clRole role in clRole.GetAll())
            {
                Source.Add(new RolesGridHelper(role));
            }
        }
        #endregion
        #region IEventConsumer Members

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Only RoleChanged events are handled here, by RoleChangedExecute.
            eventData.Consume<RoleChanged>(RoleChangedExecute, true);
        }

        /// <summary>
        /// Mirrors a role change from elsewhere into Source, choosing the case from the role's
        /// flags. A created role is appended unless a row already matches it. An edited role is
        /// redrawn in place only when NeedRefresh finds a difference. Any other change is treated
        /// as removal of the matching row.
        /// </summary>
        private void RoleChangedExecute(EventDataBase eventData)
        {
            RoleChanged ev = eventData as RoleChanged;

            if (ev == null)
                return;

            clRole roleData = new clRole(ev.Role);

            // Rows are matched by clRole.Equals against a role rebuilt from the event payload.
            RolesGridHelper exist = Source.FirstOrDefault(role => role.Role.Equals(roleData));

            if (roleData.IsCreated)
            {
                //новый элемент в коллекции
                if (exist == null)
                {
                    RolesGridHelper newRole = new RolesGridHelper(roleData);

                    Source.Add(newRole);

                    roleData.ResetCreated();
                }

                return;
            }

            if (roleData.IsEdited)
            {

                if (exist != null)
                {
                    if (NeedRefresh(exist.Role, roleData))
                    {
                        // Same remove-and-reinsert as in RoleEditViewModel_AfterSave, which keeps
                        // the row at its position.
                        int index = Source.IndexOf(exist);
                        Source.RemoveAt(index);

                        exist.RefreshGrid();

                        Source.Insert(index, exist);
                    }
                   
                }

                return;
            }

            if (exist != null)
            {
                // Removal passes a new helper built from the event's role, so whether a row is
                // removed depends on how RolesGridHelper compares for equality.
                RolesGridHelper roleOld = new RolesGridHelper(roleData);
               Source.Remove(roleOld);
            }

        }

        #endregion

        public void Dispose()
        {
            // Ends the event subscription; after this, role changes are no longer reflected in the
            // grid.
            _eventProducer.Dispose();
        }
    }
}
