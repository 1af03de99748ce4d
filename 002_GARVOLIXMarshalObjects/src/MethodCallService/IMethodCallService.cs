using System;

namespace GARVOLIX.MarshalObjects.MethodCallService
{
    /// <summary>
    /// Класс, которые описывает обертку для отсчета времени выполнения метода
    /// </summary>
    /// <remarks>
    /// Для использования необходимо отнаследовать класс от данного и 
    /// реализовать соотвествующие методы. Необходимо вызывать метод Start в начале
    /// и Finish в конце.
    /// Выполнение :
    /// <code>
    /// для примера класс AuthorizationManagerFacade.CheckPermission
    ///  ISecurityMethodCallService securityMethodCallService = new SecurityMethodCallService();
    /// try
    /// {    
    ///     securityMethodCallService.Start();
    ///     return ServicesHolder.Instance.AuthorizationManager.CheckPermission(session, objectType, objectId);
    ///    }
    ///    catch (Exception e) 
    ///    {
    ///        Log.Error("При вызове метода CheckPermission(MarshalWcfSession session, MarshalSecurityObjectType objectType, Guid objectId) произошла ошибка",e);
    ///        throw;
    ///    }
    ///    finally
    ///    {
    ///        securityMethodCallService.Finish();
    ///    }
    /// </code>
    /// </remarks>
    public interface IMethodCallService : IDisposable
    {
        /// <summary>
        /// Выполняется перед выполнением метода
        /// </summary>
        void Start();

        /// <summary>
        /// Выполняется после выполнения метода
        /// </summary>
        void Finish();
    }
}
