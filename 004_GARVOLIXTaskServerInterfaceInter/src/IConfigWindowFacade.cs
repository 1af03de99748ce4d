/*
 * WCF contract for window configurations, adding a lookup by name to the generic IFacadeBase
 * operations.
 */
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IConfigWindowFacade

	[ServiceContract]
	public interface IConfigWindowFacade : IFacadeBase<MarshalConfigWindow>
	{
		[OperationContract]
		MarshalConfigWindow GetByName(string name);
	}

	#endregion
}
