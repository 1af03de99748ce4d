using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.Security;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.Helpers
{
    /// <summary>
    /// A row of the users grid: the user with the names of its roles, their operations and its allowed
    /// channels, read once when the row is made.
    /// </summary>
    public class UsersGridHelper
    {
        public UsersGridHelper(clUser user)
        {
            User = user;

            List<clRole> roles = clRole.GetAllForUser(user.Guid);
            Roles = string.Join(", ", roles.Select(r => r.Name));
            Operations = RolesGridHelper.OperationNames(roles.Where(r => r.Operations != null).SelectMany(r => r.Operations));

            var channels = user.Channels ?? new List<System.Guid>();
            AllowedChannels = string.Join(", ", clPerimeter.GetServers()
                                                           .SelectMany(clPerimeter.GetDevices)
                                                           .SelectMany(d => d.Channels)
                                                           .Where(c => channels.Contains(c.Guid))
                                                           .Select(c => c.Name)
                                                           .Distinct());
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
