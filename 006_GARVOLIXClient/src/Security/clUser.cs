/*
 * Holds a user account on the client and moves it to and from MarshalUser through the user facade,
 * with roles and channels held as lists of Guids. The constructor and LoadProperties fill the
 * fields through Update. Save sends CreateMarshal's copy, stores the Guid the server returns and
 * resets the change flags. The server answers password and admin checks by Guid, and users compare
 * and hash by Guid alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.Client.Security
{
    /// <summary>
    /// The client's face of a user account (MarshalUser): login, password, comment, roles and the
    /// channels the user may watch.
    /// </summary>
    public class clUser : clObject
    {
        /// <summary>
        /// The lists start empty, so a new user can take role and channel Guids before it is saved.
        /// </summary>
        private List<Guid> _roles = new List<Guid>();
        private List<Guid> _channels = new List<Guid>();

        public string Login { get; set; }

        /// <summary>
        /// Set only when the password is changed; a loaded user carries the stored value.
        /// </summary>
        public string Password { get; set; }

        public DateTime Date { get; set; }

        public string Comment { get; set; }

        public List<Guid> Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        public List<Guid> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        public clUser()
        {
        }

        public clUser(MarshalUser mUser)
        {
            Update(mUser);
        }

        private void Update(MarshalUser mUser)
        {
            Guid = mUser.Guid;
            IsCreated = mUser.IsCreated;
            IsEdited = mUser.IsEdited;
            IsDeleted = mUser.IsDeleted;
            Login = mUser.Login;
            Password = mUser.Password;
            Date = mUser.Date;
            Comment = mUser.Comment;
            // ToList copies, so later edits to Roles and Channels leave the marshal's lists alone;
            // a missing list becomes empty.
            Roles = mUser.Roles != null ? mUser.Roles.ToList() : new List<Guid>();
            Channels = mUser.Channels != null ? mUser.Channels.ToList() : new List<Guid>();
        }

        public MarshalUser CreateMarshal()
        {
            var mUser = new MarshalUser
                            {
                                Guid = Guid,
                                IsCreated = IsCreated,
                                IsEdited = IsEdited,
                                IsDeleted = IsDeleted,
                                Login = Login,
                                Password = Password,
                                Date = Date,
                                Comment = Comment
                            };
            // The Guids are appended to the marshal's own lists rather than handing over the
            // user's lists, so the marshal does not share them.
            mUser.Roles.AddRange(Roles);
            mUser.Channels.AddRange(Channels);
            return mUser;
        }

        public override void LoadProperties()
        {
            // A user the server no longer returns leaves this object unchanged.
            var mUser = ProcessManager.GetUserFacade().GetByGuid(Guid);
            if (mUser != null)
            {
                Update(mUser);
            }
        }

        public void Save()
        {
            Guid = ProcessManager.GetUserFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        /// <summary>
        /// Whether the given password is the user's stored one (the server compares).
        /// </summary>
        public bool CheckPassword(string password)
        {
            // The given password goes to the server with this user's Guid; the answer does not use
            // the Password property.
            return ProcessManager.GetUserFacade().CheckPassword(Guid, password);
        }

        public bool IsAdmin()
        {
            return ProcessManager.GetUserFacade().IsAdmin(Guid);
        }

        public static List<clUser> GetAll()
        {
            return ProcessManager.GetUserFacade().GetAll().Select(mUser => new clUser(mUser)).ToList();
        }

        /// <summary>
        /// The users external systems log in as.
        /// </summary>
        public static List<clUser> GetExternalUsers()
        {
            return ProcessManager.GetUserFacade().GetExtenalUsers().Select(mUser => new clUser(mUser)).ToList();
        }

        public static clUser GetByLogin(string login)
        {
            // Null when the server finds no user with that login.
            var mUser = ProcessManager.GetUserFacade().GetByLogin(login);
            return mUser != null ? new clUser(mUser) : null;
        }

        public static bool IsExistByLogin(string login)
        {
            // Asks only whether the login exists, without loading the user.
            return ProcessManager.GetUserFacade().IsExistByLogin(login);
        }

        /// <summary>
        /// Two users are the same account when they carry the same Guid.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clUser;
            return other != null && other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            // Save can assign a new Guid, so a user's hash can change once it is saved.
            return Guid.GetHashCode();
        }
    }
}
