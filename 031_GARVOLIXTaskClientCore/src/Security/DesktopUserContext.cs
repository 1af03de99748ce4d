/*
 * User context built from a login, where UserName mirrors the login and MachineName comes from the
 * local Environment.
 */
using System;

namespace GARVOLIX.TaskClient.Core.Security
{
    public class DesktopUserContext:UserContextBase
    {
        private readonly string _userLogin="";
        public override string UserLogin
        {
            get { return _userLogin; }
        }

        private readonly string _userName = "";
        public override string UserName
        {
            get { return _userName; }
        }

        public override string MachineName
        {
            get { return Environment.MachineName; }
        }

        public DesktopUserContext(string login)
        {
            _userLogin = login;
           
            // _userName is still empty at this point, so the name becomes the login passed in.
            if (string.IsNullOrEmpty(_userName))
            {
                    _userName = _userLogin;
            }
        }
    }
}
