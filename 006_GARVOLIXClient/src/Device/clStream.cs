/*
 * Client wrapper for one stream that copies a MarshalStream in and out and reports validation of
 * RtspLink through IDataErrorInfo.
 */
using System;
using System.ComponentModel;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Validator.Devices;

namespace GARVOLIX.Client.Device
{
    public class clStream : clObject, IDataErrorInfo
    {
        /// <summary>
        /// Each stream gets its own validator, used only by the column indexer below.
        /// </summary>
        private StreamValidator streamValidator = new StreamValidator();

        private string _rtspLink;

        public MarshalStreamTypes Type { get; set; }

        public string RtspLink
        {
            get { return _rtspLink; }
            set
            {
                _rtspLink = value;
                RaisePropertyChanged("RtspLink");
            }
        }

        /// <summary>
        /// Copied into a fresh array on the way in and on the way out, so this object never shares
        /// the buffer with a marshal object; null stays null.
        /// </summary>
        public byte[] InitBytes { get; set; }

        public clStream(MarshalStream mStream)
        {
            Guid = mStream.Guid;
            IsCreated = mStream.IsCreated;
            IsEdited = mStream.IsEdited;
            IsDeleted = mStream.IsDeleted;
            Type = mStream.Type;
            if (mStream.InitBytes != null)
            {
                InitBytes = new byte[mStream.InitBytes.Length];
                Array.Copy(mStream.InitBytes, InitBytes, mStream.InitBytes.Length);
            }
            RtspLink = mStream.RtspLink;
        }

        public MarshalStream CreateMarshal()
        {
            var mStream = new MarshalStream
                              {
                                  Guid = Guid,
                                  IsCreated = IsCreated,
                                  IsEdited = IsEdited,
                                  IsDeleted = IsDeleted,
                                  Type = Type,
                                  RtspLink = RtspLink
                              };
            if (InitBytes != null)
            {
                mStream.InitBytes = new byte[InitBytes.Length];
                Array.Copy(InitBytes, mStream.InitBytes, InitBytes.Length);
            }
            return mStream;
        }

        /// <summary>
        /// Unlike CreateMarshal, this shallow copy shares the InitBytes array with the original.
        /// </summary>
        public clStream Clone()
        {
            return (clStream)MemberwiseClone();
        }

        #region validation

        public string Error
        {
            get { return "error"; }
        }

        /// <summary>
        /// Only the RtspLink column is checked, by StreamValidator.ValidateRtsp. Any other column
        /// returns null, which means no error to a binding.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "RtspLink")
                {
                    return streamValidator.ValidateRtsp(RtspLink);
                }
                return null;
            }
        }
        #endregion
    }
}
