namespace GARVOLIX.ViewModels.Helpers
{
	/// <summary>
	/// Holds no members, so nothing can call into it.
	/// </summary>
	public static class EventConsumerHelper
	{
	}
}
