/*
 * Holds one editable channel row for the manual device form: a name, main and extra RTSP links,
 * and a motion-detection flag. Its setters raise no change notification. Through IDataErrorInfo
 * only the two RTSP links are validated, by RtspValidator; Name, CanDetectMotion and any other
 * column report null, meaning no error.
 */
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Validator.Devices;

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
    public class NewChannelVm : ViewModelBase, IDataErrorInfo
    {
        private string _name;
        private string _rtspMain;
        private string _rtspExtra;
        private bool _canDetectMotion;
        private RtspValidator newRtspValidator = new RtspValidator();
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string RtspMain
        {
            get { return _rtspMain; }
            set { _rtspMain = value; }
        }
        public string RtspExtra
        {
            get { return _rtspExtra; }
            set { _rtspExtra = value; }
        }

        public bool CanDetectMotion
        {
            get { return _canDetectMotion; }
            set { _canDetectMotion = value; }
        }

        public string Error
        {
            // Always the same fixed text; per-field messages come from the indexer.
            get { return "error"; }
        }

        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "RtspMain":
                        return newRtspValidator.ValidateRtspMain(RtspMain);
                    case "RtspExtra":
                        return newRtspValidator.ValidateRtspExtra(RtspExtra);

                    default:
                        return null;
                }
            }
        }
    } 

}
