/*
 * Group template view-model for device accounts: a username with old and new passwords, and a
 * read-only user list.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    public interface IAccountSettingsTemplateVm : IGroupTemplateVm
    {
        bool IsCreating { get; set; }

        string Username { get; set; }
        string OldPassword { get; set; }
        string NewPassword { get; set; }
        string UserList { get; }
        bool IsShowUserList { get; }
    }
}
