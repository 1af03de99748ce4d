/*
 * Contract for a sound panel placed with a System.Drawing point and showing whether sound is on.
 */
using System.Drawing;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface ISoundPanel
	{
		void SetLocation(Point point);

		void SetSoundSwitchOnButton(bool isSoundEnabled);
	}
}
