using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.PreRecords;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
	/// <summary>
	///   Вью-модель канала в редактировании режимов архивации.
	/// </summary>
	public class RecordModeChannelVm : ViewModelBase, IRecordModeChannelVm
	{
		/// <summary>
		/// Fully qualified to select the Records interface when more than one IRecordVm is in
		/// scope.
		/// </summary>
		private GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records.IRecordVm _recordVm;
		private IPreRecordVm _preRecordVm;
		private clChannel _channel;

		/// <summary>
		///   Конструктор.
		/// </summary>
		/// <param name="channel">Канал.</param>
		/// <param name="folder">Папка записи.</param>
		public RecordModeChannelVm(clChannel channel, clRecordFolder folder)
		{
			_channel = channel;
			// Recording uses both channel and folder; pre-recording needs only the channel.
			RecordVm = new RecordVm(channel, folder);
			PreRecordVm = new PreRecordVm(channel);
		}

		/// <summary>
		///   Вью-модель записи.
		/// </summary>
		public GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records.IRecordVm RecordVm
		{
			get { return _recordVm; }
			set { _recordVm = value; }
		}

		/// <summary>
		///   Вью-модель предзаписи.
		/// </summary>
		public IPreRecordVm PreRecordVm
		{
			get { return _preRecordVm; }
			set { _preRecordVm = value; }
		}

		/// <summary>
		/// Канал.
		/// </summary>
		public clChannel Channel
		{
			get { return _channel; }
			set { _channel = value; }
		}

		/// <summary>
		///   Есть ли изменения в модели.
		/// </summary>
		public bool IsEdit
		{
			// Uses the fields directly, so both sub-models must be set before this is read.
			get { return _recordVm.IsEdit || _preRecordVm.IsEdit; }
		}

		/// <summary>
		///   Применить изменения для всех вью-моделей.
		/// </summary>
		public void ApplyChanges()
		{
			// Stream changes are applied before the remaining record settings, and pre-recording
			// is applied last.
			_recordVm.ApplyRecordStreamChanges();
			_recordVm.ApplyChanges();
			PreRecordVm.ApplyChanges();
		}
	}
}
