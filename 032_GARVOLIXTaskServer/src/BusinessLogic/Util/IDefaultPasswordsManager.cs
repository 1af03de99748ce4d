using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.Util
{
    /// <summary>
    /// Менеджер паролей по умолчанию 
    /// </summary>
    public interface IDefaultPasswordsManager
    {
        /// <summary>
        /// Получить дефолтные пароли 
        /// </summary>
        /// <param name="onlyNonEmpty">фильтр на непустые</param>
        /// <returns>дефолтные пароли с непустым логином</returns>
        IEnumerable<MarshalDevicePassword> GetDefaultPasswords(bool onlyNonEmpty = true);
    }
}
