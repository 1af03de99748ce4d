using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.Security
{
    /// <summary>
    /// Login and access checks; no checks are done in this layer, so every decision, including the
    /// handling of null or empty lists and unknown operations, comes from the authorization
    /// implementation.
    /// </summary>
    public class AuthorizationFacade : IAuthorizationManagerFacade
    {
        readonly IAuthorizationImp _authorizationImp = IoCServiceServer.Instance.Get<IAuthorizationImp>();

        #region Implementation of IAuthorizationManager

        /// <summary>
        /// Проверка доступа к действию, не привязанному к конкретному объекту
        /// </summary>
        /// <param name="operation">Код действия</param>
        public bool CheckAccess(MarshalSecurityOperation operation)
        {
            return _authorizationImp.CheckAccess(operation);
        }

        /// <summary>
        /// Проверка доступа к списку действий, не привязанных к конкретному объекту
        /// </summary>
        /// <param name="operations">Коды действий</param>
        public Dictionary<MarshalSecurityOperation, bool> CheckAccessList(List<MarshalSecurityOperation> operations)
        {
            // Returns one result per requested operation, keyed by operation, so callers can look
            // up each answer instead of relying on order.
            return _authorizationImp.CheckAccessList(operations);
        }

        /// <summary>
        /// Проверка доступа к действию, привязанному к типу объекта
        /// </summary>
        /// <param name="objectGuid">Идентификатор объекта</param>
        /// <param name="objectType">Тип объект</param>
        /// <param name="operations">Код действия</param>
        public Dictionary<MarshalSecurityOperation, bool> CheckObjectAccess(System.Guid objectGuid, MarshalSecurityObjectType objectType, List<MarshalSecurityOperation> operations)
        {
            // The same operations are checked against one object given by its identifier and type,
            // so both must describe the same object.
            return _authorizationImp.CheckObjectAccess(objectGuid, objectType, operations);
        }

        /// <summary>
        /// Проверка доступа к действиям для произвольного набора объектов
        /// </summary>
        /// <param name="operations">Матрица объектов/действий</param>
        public Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>> CheckObjectAccessList(Dictionary<MarshalObject, List<MarshalSecurityOperation>> operations)
        {
            // Each object in the request maps to its own table of operation results, so objects
            // and operations can be checked together in one call.
            return _authorizationImp.CheckObjectAccessList(operations);
        }

        /// <summary>
        /// Вход в систему
        /// </summary>
        /// <param name="userLogin">Логин</param>
        /// <param name="password">Пароль</param>
        /// <returns>Результат входа в систему</returns>
        public bool Login(string userLogin, string password)
        {
            // The credentials are passed through unchanged; the boolean reports whether login
            // succeeded.
            return _authorizationImp.Login(userLogin, password);
        }

        /// <summary>
        /// Выход из системы
        /// </summary>
        /// <param name="userLogin">Логин</param>
        public void Logout(string userLogin)
        {
            // Logout is keyed by login name alone, with no password.
            _authorizationImp.Logout(userLogin);
        }

        #endregion
    }
}
