/*
 * The single process-wide registry of services to host, reached only through Instance.
 */
namespace GARVOLIX.TaskClient.Core.Wcf.Poll.Holders
{
	public class ServiceHolder : NodeBaseHolder
	{
		public static readonly ServiceHolder Instance = new ServiceHolder();

		private ServiceHolder()
		{
			//empty
		}

	}
}
