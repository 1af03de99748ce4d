/*
 * Converts a raw XM video file for export. Export moves the raw file to the same path with ".h264"
 * appended, retrying every 500 ms while the move fails with an IOException, and then has
 * XmClient.ConvertFile write it as H.264 to the requested output name.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
{
    public class XmRawVideoFileExplorter
    {
        private readonly string _xmRawVideoFilePath;
        private string _firstOutputFileName;
        private int partCounter;

        public XmRawVideoFileExplorter(string xmRawVideoFilePath)
        {
            _xmRawVideoFilePath = xmRawVideoFilePath;
        }

        public string XmRawVideoFilePath
        {
            get { return _xmRawVideoFilePath; }
        }

        private List<string> _outFileParts;

        /// <summary>
        /// The raw file is moved, not copied, so afterwards it no longer exists at
        /// XmRawVideoFilePath and a second Export on the same instance throws
        /// RawFileNotExistException. A leftover .h264 file from an earlier run is deleted before
        /// each move attempt.
        /// </summary>
        public string Export(string firstOutputFileName)
        {
            if (!File.Exists(XmRawVideoFilePath))
                throw new RawFileNotExistException(XmRawVideoFilePath);

            var tmpL = XmRawVideoFilePath + ".h264";
            while (true)
            {
                try
                {
                    if (File.Exists(tmpL))
                        File.Delete(tmpL);
                    File.Move(XmRawVideoFilePath, tmpL);
                }
                catch(IOException)
                {
                    Thread.Sleep(500);
                    continue;
                }
                break;
            }

            XmClient.ConvertFile(tmpL, firstOutputFileName, MediaFileType.H264);

            return firstOutputFileName;
        }
    }
}
