/*
 * WCF contract for auto-login client settings, inheriting the generic get-all, get-by-Guid and
 * save operations of IFacadeBase.
 */
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IAutoLoginClientFacade

    [ServiceContract]
    public interface IAutoLoginClientFacade : IFacadeBase<MarshalAutoLoginClient>
    {
        [OperationContract]
        bool IsCanAutoLogin(string login, string ip, string workplaceName);

        /// <summary>
        /// Named SaveConfiguration because IFacadeBase already contributes Save and SaveAll, and
        /// WCF needs unique operation names.
        /// </summary>
        [OperationContract(Name = "SaveConfiguration")]
        //Нельзя создать заранее интерфейс Savable, т.к. свойства все разные
        void Save(string destServerId, string ip, string workplaceName, bool isAutoEnter, string login);

        [OperationContract]
        bool HasRegisteredAutoLogin(string destServerId, string ip, string workplaceName, string login);
    }

    #endregion
}
