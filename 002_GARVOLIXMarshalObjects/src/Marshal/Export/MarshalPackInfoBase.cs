/*
 * Describes an export pack job: file name, output directory, format, frame rate and whether to
 * create a new file if one exists, with the channel list left to subclasses through GetChannels.
 * MarshalPackInfoFragments supplies that list from its public ChannelGuids and also carries the
 * fragments to pack and an archive export mode.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    [Serializable]
    public abstract class MarshalPackInfoBase : IChannels
    {
        /// <summary>
        /// The constructor does not apply this; Fps starts at 0 unless set.
        /// </summary>
        public const int DefaultFps = 25;

        private string _fileName;
        private bool _createNewFileIfExist;
        private string _outputDirectory;
        private string _outputFormat;
        private int _fps;

        /// <summary>
        /// Each derived pack info starts with AVI output; the other fields keep their defaults of
        /// null, false or 0.
        /// </summary>
        protected MarshalPackInfoBase()
        {
            OutputFormat = MarshalPackFormats.AVI;
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public bool CreateNewFileIfExist
        {
            get { return _createNewFileIfExist; }
            set { _createNewFileIfExist = value; }
        }

        public string OutputDirectory
        {
            get { return _outputDirectory; }
            set { _outputDirectory = value; }
        }

        public string OutputFormat
        {
            get { return _outputFormat; }
            set { _outputFormat = value; }
        }

        public int Fps
        {
            get { return _fps; }
            set { _fps = value; }
        }

        #region IChannels Members

        public abstract IEnumerable<Guid> GetChannels();

        #endregion
    }

    [Serializable]
    public abstract class MarshalPackInfoFragments : MarshalPackInfoBase
    {
        public List<Guid> ChannelGuids = new List<Guid>();
        public MarshalExportArchiveMode ExportArchiveMode;

        /// <summary>
        /// Null until assigned; unlike ChannelGuids, no list is created here.
        /// </summary>
        private List<MarshalPackFragment> _packFragments;

        public List<MarshalPackFragment> PackFragments
        {
            get { return _packFragments; }
            set { _packFragments = value; }
        }

        /// <summary>
        /// Returns the ChannelGuids list itself, not a copy, so callers see later changes to it.
        /// </summary>
        public override IEnumerable<Guid> GetChannels()
        {
            return ChannelGuids;
        }
    }
}
