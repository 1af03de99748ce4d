/*
 * Holds a role on the client and moves it to and from MarshalRole through the role facade. The
 * constructor and LoadProperties fill the same fields through Update, but only LoadProperties also
 * fetches the role's users. Save sends the role, takes back the Guid the server returns and resets
 * the change flags. Roles compare and hash by Guid alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.Client.Security
{
    /// <summary>
    /// The client's face of a user role (MarshalRole): name, comment, the operations it allows and
    /// the users holding it.
    /// </summary>
    public class clRole : clObject
    {
        private List<MarshalSecurityOperation> _operations = new List<MarshalSecurityOperation>();
        private List<clUser> _users = new List<clUser>();

        public string Name { get; set; }

        public string Comment { get; set; }

        public List<MarshalSecurityOperation> Operations
        {
            get { return _operations; }
            set { _operations = value; }
        }

        /// <summary>
        /// The users holding the role, as last loaded by LoadProperties.
        /// </summary>
        public List<clUser> Users
        {
            get { return _users; }
            set { _users = value; }
        }

        public clRole()
        {
        }

        public clRole(MarshalRole mRole)
        {
            Update(mRole);
        }

        private void Update(MarshalRole mRole)
        {
            Guid = mRole.Guid;
            IsCreated = mRole.IsCreated;
            IsEdited = mRole.IsEdited;
            IsDeleted = mRole.IsDeleted;
            Name = mRole.Name;
            Comment = mRole.Comment;
            // The marshal's operation list is taken as the same instance, not a copy, so edits to
            // Operations also change that marshal's list.
            Operations = mRole.Operations;
        }

        public MarshalRole CreateMarshal()
        {
            // Operations is handed over as the same list, so the new marshal and the role share
            // it.
            return new MarshalRole
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           Name = Name,
                           Comment = Comment,
                           Operations = Operations
                       };
        }

        public override void LoadProperties()
        {
            var facade = ProcessManager.GetRoleFacade();
            var mRole = facade.GetByGuid(Guid);
            // When the server no longer has the role, both the fields and Users keep their
            // previous values.
            if (mRole != null)
            {
                Update(mRole);
                // The users come from a second facade call, keyed by this role's Guid.
                Users = facade.GetUsers(Guid).Select(mUser => new clUser(mUser)).ToList();
            }
        }

        public void Save()
        {
            Guid = ProcessManager.GetRoleFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        public bool HasAnyUser()
        {
            // The server is asked by Guid on each call; the local Users list plays no part.
            return ProcessManager.GetRoleFacade().HasAnyUser(Guid);
        }

        public static List<clRole> GetAll()
        {
            return ProcessManager.GetRoleFacade().GetAll().Select(mRole => new clRole(mRole)).ToList();
        }

        /// <summary>
        /// The roles the user holds.
        /// </summary>
        public static List<clRole> GetAllForUser(Guid userGuid)
        {
            return ProcessManager.GetRoleFacade().GetAllForUser(userGuid).Select(mRole => new clRole(mRole)).ToList();
        }

        /// <summary>
        /// Two roles are the same role when they carry the same Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clRole;
            return other != null && other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            // Save can assign a new Guid, so a role's hash can change once it is saved.
            return Guid.GetHashCode();
        }
    }
}
