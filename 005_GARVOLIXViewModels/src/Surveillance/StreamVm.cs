/*
 * Presents one device stream type as a selectable item with a display title and a checked state
 * for data binding. The constructor fixes the stream type and computes the title once from
 * localized resources. Only the main stream starts checked. After construction, IsChecked is the
 * only value that can change, and each real change notifies listeners through the base class's
 * property-changed mechanism.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class StreamVm: ViewModelBase, IStreamVm
    {
        #region Constructor

        public StreamVm(MarshalStreamTypes streamType)
        {
            // This must be assigned before GetStreamName runs, because its fallback reads the
            // StreamType property, which would otherwise still hold the enum's default value.
            _streamType = streamType;
            // For example, MainStream starts checked, while ExtraStream1 or JpgSnapshot starts
            // unchecked.
            _isChecked = streamType == DefaultStreamType;
            _canSelect = true;
            _streamName = GetStreamName(streamType);
        }

        private string GetStreamName(MarshalStreamTypes streamType)
        {

            switch (streamType)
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

            // A stream type with no resource title, such as a value not listed above, falls back
            // to its enum name.
            return StreamType.ToString();
        }
        #endregion
        #region Implementation IStreamVm
        private readonly MarshalStreamTypes _streamType;

        public MarshalStreamTypes StreamType
        {
            get { return _streamType; }
        }

        private readonly string _streamName;

        public string StreamName { get { return _streamName; } }
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Returning early on an unchanged value avoids raising a redundant change
                // notification.
                if(_isChecked == value)
                    return;
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public bool CanSelect { get { return _canSelect; } }
        #endregion

        private bool _isChecked;
        private bool _canSelect;
        private const MarshalStreamTypes DefaultStreamType = MarshalStreamTypes.MainStream;
    }
}
