/*
 * A file element passed between export steps, holding its path, the channel it came from and
 * optional cut bounds. Recorded-file constructors resolve the channel from the record's channel
 * GUID through the system perimeter service. The copying constructor lets a step describe a new
 * output file while carrying forward the channel and, optionally, the cut settings. Values are
 * fixed after construction, except SourceChannel, which subclasses may assign.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportFile : IExportElement
    {
        public MarshalChannel SourceChannel { get; protected set; }

        public string FileName { get; private set; }

        /// <summary>
        /// With needCut false the new file is marked as not needing a cut, and CutFrom and CutTo
        /// keep their zero defaults. The previous element must not be null.
        /// </summary>
        public ExportFile(ExportFile previous, string newFileName, bool needCut = true)
        {
            FileName = newFileName;
            if (needCut)
            {
                NeedCut = previous.NeedCut;
                CutFrom = previous.CutFrom;
                CutTo = previous.CutTo;
            }
            else
            {
                NeedCut = false;
            }
            SourceChannel = previous.SourceChannel;
        }

        /// <summary>
        /// NeedCut stays false and both cut bounds stay zero.
        /// </summary>
        public ExportFile(MarshalRecordFile recordFile)
        {
            SourceChannel = IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(recordFile.ChannelGuid);
            FileName = recordFile.FilePath;
        }

        /// <summary>
        /// When needCut is true, both cutFrom and cutTo must be supplied, because reading Value on
        /// a null TimeSpan? throws InvalidOperationException.
        /// </summary>
        public ExportFile(MarshalRecordFile recordFile, bool needCut = false, TimeSpan? cutFrom = null, TimeSpan? cutTo = null)
        {
            SourceChannel = IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(recordFile.ChannelGuid);
            FileName = recordFile.FilePath;
            NeedCut = needCut;
            if (NeedCut)
            {
                CutFrom = cutFrom.Value;
                CutTo = cutTo.Value;
            }
        }

        /// <summary>
        /// No channel is assigned here, so SourceChannel stays null unless a subclass sets it.
        /// </summary>
        public ExportFile(string fileName, bool needCut = false, TimeSpan? cutFrom = null, TimeSpan? cutTo = null)
        {
            FileName = fileName;
            NeedCut = needCut;
            if (NeedCut)
            {
                CutFrom = cutFrom.Value;
                CutTo = cutTo.Value;
            }
        }

        public bool NeedCut { get; private set; }
        public TimeSpan CutFrom { get; private set; }
        public TimeSpan CutTo { get; private set; }

        public ExportElementType ElementType
        {
            get { return ExportElementType.File; }
        }
    }
}
