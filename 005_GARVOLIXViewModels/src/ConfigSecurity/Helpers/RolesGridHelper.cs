using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.Helpers
{
    /// <summary>
    /// A row of the roles grid: the role with its operations and users written out as text. Rows are
    /// equal when their roles are equal, so a row can be found and removed by a new row of the same role.
    /// </summary>
    public class RolesGridHelper : DevExpress.Xpf.Mvvm.ViewModelBase
    {
        public RolesGridHelper(clRole role)
        {
            Role = role;
            RefreshGrid();
        }

        public clRole Role { get; private set; }

        public string Name
        {
            get { return Role.Name; }
        }

        public string Comment
        {
            get { return Role.Comment; }
        }

        /// <summary>
        /// Display names of the role's operations, as the permissions catalogue names them.
        /// </summary>
        public string Operations { get; private set; }

        public string UsersNames { get; private set; }

        /// <summary>
        /// Reads the role and its users (a role of the list comes without them; after a change the
        /// row still holds the role it was made from), writes the row's texts and tells the grid.
        /// </summary>
        public void RefreshGrid()
        {
            Role.LoadProperties();
            Operations = OperationNames(Role.Operations);
            UsersNames = Role.Users == null ? string.Empty : string.Join(", ", Role.Users.Select(u => u.Login));
            RaisePropertyChanged("Name");
            RaisePropertyChanged("Comment");
            RaisePropertyChanged("Operations");
            RaisePropertyChanged("UsersNames");
        }

        /// <summary>
        /// Names of the given operations in the catalogue's order; operations the catalogue has not are skipped.
        /// </summary>
        internal static string OperationNames(IEnumerable<MarshalSecurityOperation> operations)
        {
            if (operations == null)
            {
                return string.Empty;
            }

            var set = new HashSet<MarshalSecurityOperation>(operations);
            return string.Join(", ", TreeActions.Instance.Actions.Values
                                                 .SelectMany(actions => actions)
                                                 .Where(action => set.Contains(action.Operation))
                                                 .Select(action => action.Name));
        }

        public override bool Equals(object obj)
        {
            var other = obj as RolesGridHelper;
            return other != null && Equals(Role, other.Role);
        }

        public override int GetHashCode()
        {
            return Role != null ? Role.GetHashCode() : 0;
        }
    }
}
