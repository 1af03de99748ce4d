namespace GARVOLIX.Controls.Surveillance.Helpers
{
	/// <summary>
	/// Keys for the arguments handed to a separate player process (the names the player reads).
	/// </summary>
	public enum PlayerArguments
	{
		PrimaryProcessId,
		UserName,
		Channels,
		StartUp,
		CollaborationTabIndex,
	}
}
