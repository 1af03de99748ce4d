namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	/// <summary>
	/// Asks the owning widget to switch to the given state.
	/// </summary>
	/// <param name="state">Next state.</param>
	public delegate void StateHandler(ServerBaseState state);
}
