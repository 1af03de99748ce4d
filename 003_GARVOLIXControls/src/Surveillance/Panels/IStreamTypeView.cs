/*
 * Contract for a view that shows the name of a given stream type.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface IStreamTypeView
	{
		void SetStreamName(MarshalStreamTypes streamType);
	}
}
