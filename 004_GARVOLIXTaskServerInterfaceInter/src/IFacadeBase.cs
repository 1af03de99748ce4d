/*
 * Generic WCF base contract that gives derived facades get-all, get-by-Guid and save operations
 * for one IMarshalObject reference type.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IFacadeBase<T>
	
	/// <summary>Вообще не очень хорошо уметь грузить любую хрень</summary>
	[ServiceContract]
	public interface IFacadeBase<T> where T : class, IMarshalObject
	{
		[OperationContract]
        List<T> GetAll();

		[OperationContract]
		T GetByGuid(Guid guid);

		[OperationContract]
        Guid Save(T mEntity);

		/// <summary>
		/// Named SaveAll so that the list overload does not clash with Save among the WCF operation
		/// names.
		/// </summary>
		[OperationContract(Name = "SaveAll")]
        void Save(List<T> list);
	}
	
	#endregion
}
