using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.EventArgs
{
	/// <summary>
	/// Packages data about updated of record state.
	/// </summary>

	internal class RecordThreadStateEventArgs : System.EventArgs
	{
		/// <summary>
		/// Gets or sets concrete thread for this channel.
		/// </summary>
		public IRecordingChannelThread Thread { get; private set; }

		/// <summary>
		/// Gets or sets a record channel.
		/// </summary>
		public MarshalChannel Channel { get; private set; }

		/// <summary>
		/// Gets or sets the value which indicates a channel is recording now or not
		/// </summary>
		public bool IsRecording { get; private set; }

		/// <summary>
		/// Constructor of this class.
		/// </summary>
		/// <param name="thread">concrete thread for this channel</param>
		/// <param name="isRecording">a channel record state</param>
		/// <param name="channel">a record channel</param>
		public RecordThreadStateEventArgs(IRecordingChannelThread thread, bool isRecording, MarshalChannel channel)
		{
			// All properties have private setters, so the arguments stay fixed after construction.
			Thread = thread;
			IsRecording = isRecording;
			Channel = channel;
		}
	}
}
