using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Authentication
{
    /// <summary>
    /// Login/password pairs tried on devices whose credentials are not known.
    /// </summary>
    public interface IPasswordsForAuthenticationRepository : IRepository<MarshalDevicePassword>
    {
    }
}
