/*
 * Declares the per-channel row on the record modes tab. It holds a clChannel with its available
 * stream types, chosen recordable stream, record folder path, schedule, record mode and packet
 * size, plus methods that apply the recordable stream or all edits.
 */
using System.Collections.ObjectModel;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IRecordModeChannelViewModel
	{
		#region Props

		clChannel Channel { get; }
		ObservableCollection<StreamTypeViewModel> AvaliableStreamTypes { get; }
        StreamTypeViewModel RecordableStream { get; set; }
		string RecordFolderPath { get; set; }
		clSchedule SelectedSchedule { get; set; }
		bool IsEdit { get; }
        void ApplyRecordStreamChanges();
	    void ApplyRecordStreamChanges(StreamTypeViewModel stream);
	    void ApplyChanges();
        long RecordingPacketSize { get; set; }

		RecordMode SelectedRecordMode { get; set; }
        
		#endregion
	}
}
