using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IAuthorizationManagerFacade

	/// <summary>
	/// Contract for access checks and session login. Checks apply to the user of the current call,
	/// since no user is passed in.
	/// </summary>
	[ServiceContract]
	public interface IAuthorizationManagerFacade
	{
		/// <summary>
		/// Проверить доступ для пользователя к выполнению операции.
		/// </summary>
		/// <param name="operation">Операция</param>
		/// <returns>
		/// <para>true - доступ разрешен.</para>
		/// <para>false - в доступе отказано.</para>
		/// </returns>
		[OperationContract]
		bool CheckAccess(MarshalSecurityOperation operation);

		/// <summary>
		/// Проверить доступ для пользователя к выполнению списка операции.
		/// </summary>
		/// <param name="operations">Список проверяемых операций.</param>
		/// <returns>
		/// <para>Словарь с операциями и их состоянием.</para>
		/// <para>true - доступ разрешен.</para>
		/// <para>false - в доступе отказано.</para>
		/// </returns>
		[OperationContract]
		Dictionary<MarshalSecurityOperation, bool> CheckAccessList(List<MarshalSecurityOperation> operations);

		/// <summary>
        /// Проверить доступ для пользователя к выполнению операции выбранному оъекту.
		/// </summary>
        /// <param name="objectGuid">Guid объекта конфигурации.</param>
        /// <param name="objectType">Тип объекта конфигурации.</param>
		/// <param name="operations">Проверяемые операции.</param>
		/// <returns>
		/// <para>Словарь с операциями и их состоянием.</para>
		/// <para>true - доступ разрешен.</para>
		/// <para>false - в доступе отказано.</para>
		/// </returns>
		[OperationContract]
        Dictionary<MarshalSecurityOperation, bool> CheckObjectAccess(Guid objectGuid, MarshalSecurityObjectType objectType, List<MarshalSecurityOperation> operations);

		/// <summary>
		/// Batch form of CheckObjectAccess. The result keeps the keys of the input dictionary, one
		/// operation map per object.
		/// </summary>
		[OperationContract]
		Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>> CheckObjectAccessList(Dictionary<MarshalObject, List<MarshalSecurityOperation>> operations);

		/// <summary>
		/// Returns false on rejected credentials. The password crosses the wire as plain string
		/// data, so transport security depends on binding configuration.
		/// </summary>
		[OperationContract]
		bool Login(string userLogin, string password);

		[OperationContract]
		void Logout(string userLogin);
	}
	#endregion
}
