namespace GARVOLIX.Controls.Surveillance.Helpers
{
	/// <summary>
	/// Keys for the arguments handed to a separate player process.
	/// </summary>
	public enum PlayerArguments
	{
		MainProcessId,
		User,
		Channel,
		Minimized,
		/// <summary>
		/// The first letter of this name is not Latin, so code matching it by typed text must use
		/// the same character.
		/// </summary>
		СhildIndexTab,
	}
}
