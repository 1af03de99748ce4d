namespace GARVOLIX.Plugin1.Dahua.DeviceRecords.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;

    using GARVOLIX.PluginCore.Info.DeviceRecords;
    using GARVOLIX.PluginCore.Results.DeviceRecords;
    using GARVOLIX.SdkWrapper.Dahua;

    /// <summary>
    /// Implementation of raw file exporter 
    /// This Helper class uses AviConvert to export into AVI
    /// from raw file that are peviously downloaded from the device by the DeviceRecords class methods.
    /// </summary>
    public class DahuaRawVideoFileExporter
    {
        /// <summary>
        /// The dahua video buffer.
        /// 512000
        /// </summary>
        private const uint _dahuaRecommendedSourceBufferSize = 1024 * 500;

        /// <summary>
        /// The _dahua file path where suppiler contains the original device records in raw format.
        /// </summary>
        private readonly string _dahuaRawVideoFilePath;

        /// <summary>
        /// The port.
        /// </summary>
        private int _port;

        /// <summary>
        /// The _convert callback.
        /// </summary>
        private FAviConvertCallback _cbAviConvertCallback;

        /// <summary>
        /// The _first output file name.
        /// </summary>
        private string _firstOutputFileName;

        /// <summary>
        /// The _part counter.
        /// </summary>
        private int _partCounter;

        /// <summary>
        /// The _out file parts.
        /// </summary>
        private List<string> _outFileParts;

        /// <summary>
        /// Initializes a new instance of the <see cref="DahuaRawVideoFileExporter"/> class.
        /// </summary>
        /// <param name="dahuaRawVideoFilePath">
        /// The dahua raw file path where suppiler contains the original device records in raw format.
        /// </param>
        public DahuaRawVideoFileExporter(string dahuaRawVideoFilePath)
        {
            _dahuaRawVideoFilePath = dahuaRawVideoFilePath;
        }

        /// <summary>
        /// Exports raw video file to the given output file. 
        /// </summary>
        /// <param name="firstOutputFileName">
        /// The target output file.
        /// </param>
        /// <param name="token">
        /// Cancellation token to the export operation.
        /// </param>
        /// <exception cref="RawFileNotExistException">
        /// Thrown when onput raw video file not found.
        /// </exception>
        /// <exception cref="Exception">
        /// Thrown when an error occures during export operation.
        /// </exception>
        /// <returns>
        /// <see cref="RecordExporterInternalResult"/> containing the paths to all reconstructed output parts (AVI files).
        /// </returns>
        public RecordExporterInternalResult Export(string firstOutputFileName, CancellationToken token)
        {
            if (!File.Exists(_dahuaRawVideoFilePath))
            {
                throw new RawFileNotExistException(_dahuaRawVideoFilePath);
            }

            _outFileParts = new List<string>();
            _firstOutputFileName = firstOutputFileName;
            
            // The play port is taken from the library and released at the end; every later call
            // uses it.
            DhPlay.GetFreePort(out _port);
            DhPlay.SetStreamOpenMode(_port, StreamOpenModes.StreamMode);
            // Opens the stream with the recommended source buffer size of 512000 bytes.
            DhPlay.OpenStream(_port, IntPtr.Zero, 0, _dahuaRecommendedSourceBufferSize);
            DhPlay.Play(_port, IntPtr.Zero);

            _cbAviConvertCallback = CbAviConvertCallback;

            // The first part is added to the list before data is fed; further parts are added by
            // the callback.
            DhPlay.StartAviConvert(_port, _firstOutputFileName, _cbAviConvertCallback);
            _outFileParts.Add(_firstOutputFileName);
            
            using (FileStream fs = new FileStream(_dahuaRawVideoFilePath, FileMode.Open))
            {
                long counter = 0x00;
                byte[] buffer = new byte[1024 * 8];
                long length = fs.Length;
                // Cancellation stops feeding but still lets the buffered data drain and closes the
                // port normally.
                while (counter < length && !token.IsCancellationRequested)
                {
                    // Reads at most 8 KiB; the last chunk is the remainder, for example 20000
                    // bytes give 8192, 8192, 3616.
                    long toread = length - counter >= 1024 * 8 ? 1024 * 8 : length - counter;
                    int actuallyReaded = fs.Read(buffer, 0x00, (int)toread);
                    // Retries every 10 ms while the source buffer is full, so this blocks until
                    // the decoder takes data.
                    while (!DhPlay.InputData(_port, buffer, actuallyReaded))
                    {
                        Thread.Sleep(10);
                    }
                    
                    counter += actuallyReaded;
                }
            }

            uint bufferSize, surplusSize;
            // Waits until both the decode buffer and the source buffer are empty so the last
            // frames reach the output before conversion stops.
            do
            {
                bufferSize = DhPlay.GetBufferValue(_port, BufferType.DecodeBufferType);
                surplusSize = DhPlay.GetSourceBufferRemain(_port);
                Thread.Sleep(0x05);
            }
            while (bufferSize + surplusSize > 0x00);

            // Teardown runs in reverse order of setup: convert, play, stream, port.
            DhPlay.StopAviConvert(_port);
            DhPlay.Stop(_port);
            DhPlay.CloseStream(_port);
            DhPlay.ReleasePort(_port);

            return new RecordExporterInternalResult(_outFileParts);
        }

        /// <summary>
        ///  Aviconvert's callback function -- we need this in order to generate AVI files in multi part mode
        /// </summary>
        /// <param name="port">play port</param>
        /// <param name="mediaChangeType">Media type changing type enum object</param>
        /// <param name="userData">user data</param>
        /// <param name="ifContinue">sdk will stop the slice for the default value is 0, or it will continue to convert.</param>
        /// <param name="newFileName">when it need to open a new file, if you tell a name pointer of after open file to sdk the sdk will ignore it's default auto-naming,
        /// else you should set " " in the callback function, you can also set the record type first to let sdk auto-naming.</param>
        private void CbAviConvertCallback(int port, MediaChangeType mediaChangeType, IntPtr userData, ref int ifContinue, StringBuilder newFileName)
        {
            var eArgs = new NewExportedFileNameRequestedEventArgs(mediaChangeType);

            // Setting 1 tells the library to go on converting into a new part instead of stopping
            // the slice.
            ifContinue = 0x01;

            // When a name is present, the part number is appended after the full name including
            // its extension, for example "out.avi_1".
            if (!string.IsNullOrEmpty(eArgs.NewFileName))
            {
                newFileName.Clear();
                newFileName
                    .Append(_firstOutputFileName)
                    .Append("_")
                    .Append(++_partCounter);
            }
            else
            {
                // Otherwise the number goes before the extension, for example "C:\v\out.avi"
                // becomes "C:\v\out_1.avi".
                newFileName
                    .Append(Path.GetDirectoryName(_firstOutputFileName))
                    .Append("\\")
                    .Append(Path.GetFileNameWithoutExtension(_firstOutputFileName))
                    .Append("_")
                    .Append(++_partCounter)
                    .Append(Path.GetExtension(_firstOutputFileName));
            }

            // Every name given to the library is recorded so the result lists all parts in order.
            _outFileParts.Add(newFileName.ToString());
        }
    }
}
