/*
 * Six time step sizes, ordered from the longest, an hour, down to the shortest, a minute.
 */
using DevExpress.Mvvm;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
	public enum FrequencyType
	{
		Hour,
		HalfOfHour,
		ForthOfHour,
		TenMinutes,
		FiveMinutes,
		Minute
	}
}
