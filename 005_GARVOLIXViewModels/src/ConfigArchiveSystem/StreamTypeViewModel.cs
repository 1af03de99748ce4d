/*
 * Represents one stream type as a bindable list item with a changeable availability flag; ToString
 * returns a localized title, so lists bound to these items can display it directly.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
	public class StreamTypeViewModel : ViewModelBase
	{
		private readonly MarshalStreamTypes _streamType;
		private bool _isAvaliable;

		public StreamTypeViewModel(MarshalStreamTypes streamType, bool isAvaliable)
		{
			_streamType = streamType;
			_isAvaliable = isAvaliable;
		}

		public MarshalStreamTypes StreamType
		{
			get { return _streamType; }
		}

		public bool IsAvaliable
		{
			get { return _isAvaliable; }
			set
			{
				_isAvaliable = value;
				RaisePropertyChanged("IsAvaliable");
			}
		}

		public override string ToString()
		{
			return GetTitleString();
		}

		public string GetTitleString()
		{
			switch (StreamType)
			{
				case MarshalStreamTypes.MainStream:
					return Resources.StreamTypeViewModel_MainStreamTitle;

				case MarshalStreamTypes.ExtraStream1:
					return Resources.StreamTypeViewModel_ExtraStream1Title;

				case MarshalStreamTypes.ExtraStream2:
					return Resources.StreamTypeViewModel_ExtraStream2Title;

				case MarshalStreamTypes.ExtraStream3:
					return Resources.StreamTypeViewModel_ExtraStream3Title;

				case MarshalStreamTypes.JpgSnapshot:
					return Resources.StreamTypeViewModel_JpgSnapshotTitle;
			}
			// Types without a dedicated resource string fall back to the enum member name.
			return StreamType.ToString();
		}
	}
}
