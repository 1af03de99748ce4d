using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.Security;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.Helpers
{
    /// <summary>
    /// A row of the users grid: the user with the names of its roles, their operations and its allowed
    /// channels, read when the row is made and again on RefreshGrid.
    /// </summary>
    public class UsersGridHelper : DevExpress.Xpf.Mvvm.ViewModelBase
    {
        public UsersGridHelper(clUser user)
        {
            User = user;
            Fill();
        }

        /// <summary>
        /// Reads the user again (after it was changed: the row still holds the user it was made
        /// from), then the names of its roles, their operations and its allowed channels, and
        /// tells the grid.
        /// </summary>
        public void RefreshGrid()
        {
            User.LoadProperties();
            Fill();
        }

        private void Fill()
        {
            List<clRole> roles = clRole.GetAllForUser(User.Guid);
            Roles = string.Join(", ", roles.Select(r => r.Name));
            Operations = RolesGridHelper.OperationNames(roles.Where(r => r.Operations != null).SelectMany(r => r.Operations));

            var channels = User.Channels ?? new List<System.Guid>();
            AllowedChannels = string.Join(", ", clPerimeter.GetServers()
                                                           .SelectMany(clPerimeter.GetDevices)
                                                           .SelectMany(d => d.Channels)
                                                           .Where(c => channels.Contains(c.Guid))
                                                           .Select(c => c.Name)
                                                           .Distinct());

            RaisePropertyChanged("Login");
            RaisePropertyChanged("Comment");
            RaisePropertyChanged("Roles");
            RaisePropertyChanged("Operations");
            RaisePropertyChanged("AllowedChannels");
        }

        public clUser User { get; private set; }

        public string Login
        {
            get { return User.Login; }
        }

        public string Comment
        {
            get { return User.Comment; }
        }

        public string Roles { get; private set; }

        public string Operations { get; private set; }

        public string AllowedChannels { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as UsersGridHelper;
            return other != null && Equals(User, other.User);
        }

        public override int GetHashCode()
        {
            return User != null ? User.GetHashCode() : 0;
        }
    }
}
