/*
 * Returns the stored login and password pairs used for device authentication, read through the
 * injected repository. With onlyNonEmpty set, which is the default, null passwords are turned into
 * empty strings and entries without a login are dropped. With it cleared, the repository's
 * sequence is returned as is.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Util
{
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Repository.Interfaces.Authentication;
    using GARVOLIX.Repository.Interfaces.Utils;
    using GARVOLIX.TaskServer.Core;

    /// <summary>
    /// The default passwords manager.
    /// </summary>
    public class DefaultPasswordsManager : IDefaultPasswordsManager
    {
        #region Fields

        /// <summary>
        /// The _passwords repository.
        /// </summary>
        private readonly IPasswordsForAuthenticationRepository _passwordsRepository;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultPasswordsManager"/> class.
        /// </summary>
        /// <param name="passwordsRepository">
        /// The passwords repository.
        /// </param>
        public DefaultPasswordsManager(IPasswordsForAuthenticationRepository passwordsRepository)
        {
            this._passwordsRepository = passwordsRepository;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The get default passwords.
        /// </summary>
        /// <param name="onlyNonEmpty">
        /// The only non empty.
        /// </param>
        /// <returns>
        /// System.Collections.Generic.IEnumerable`1[T -&gt; MarshalObjects.Marshal.Device.MarshalDevicePassword]</returns>
        public IEnumerable<MarshalDevicePassword> GetDefaultPasswords(bool onlyNonEmpty = true)
        {
            IEnumerable<MarshalDevicePassword> res = this._passwordsRepository.GetAll();

            if (onlyNonEmpty)
            {
                // Null passwords become empty strings in place, so callers never see a null
                // Password on this path. This changes the objects the repository returned, and it
                // only happens when filtering.
                foreach (var password in res.Where(password => password.Password == null))
                {
                    password.Password = string.Empty;
                }

                // The filter tests Login, not Password, so an entry with a login and an empty
                // password is kept. The filter is deferred and runs when the caller enumerates the
                // result.
                res = res.Where(p => !string.IsNullOrEmpty(p.Login));
            }

            return res;
        }

        #endregion
    }
}
