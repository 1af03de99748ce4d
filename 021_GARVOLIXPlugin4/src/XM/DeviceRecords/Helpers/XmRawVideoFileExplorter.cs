using System.IO;
using System.Threading;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.XM.DeviceRecords.Helpers
{
    /// <summary>
    /// Converts a raw recording file into an AVI next to the requested output file.
    /// </summary>
    public class XmRawVideoFileExplorter
    {
        readonly string _xmRawVideoFilePath;

        public XmRawVideoFileExplorter(string xmRawVideoFilePath)
        {
            _xmRawVideoFilePath = xmRawVideoFilePath;
        }

        public RecordExporterInternalResult Export(string firstOutputFileName, CancellationToken token)
        {
            if (!File.Exists(_xmRawVideoFilePath))
            {
                throw new RawFileNotExistException(_xmRawVideoFilePath);
            }

            var fileInfo = new FileInfo(_xmRawVideoFilePath);
            var directoryPath = Path.GetDirectoryName(firstOutputFileName);
            // Copied next to the output with a .h264 extension, which the conversion requires.
            var renamingFilePath = Path.Combine(directoryPath, fileInfo.Name + ".h264"); //для работы convertFile необходим тип .h264

            // Retries every 500 ms with no limit until the source is no longer held open or the
            // export is cancelled through the token.
            while (true)
            {
                try
                {
                    //так как XmClient занимает поток записи пробуем сделать цикл
                    File.Copy(_xmRawVideoFilePath, renamingFilePath, true);
                    break;
                }
                catch (IOException)
                {
                    token.ThrowIfCancellationRequested();
                    Thread.Sleep(500);
                }
            }

            // Reads the .h264 copy and writes the AVI to firstOutputFileName.
            XmClient.ConvertFile(renamingFilePath, firstOutputFileName, MediaFileType.Avi);


            // Deletion also retries without limit, waiting 500 ms before each try.
            while (true)
            {
                try
                {
                    //из-за того что XmClient может еще занимать поток записи на завершении мы пробуем удалить файл несколько раз
                    Thread.Sleep(500);
                    File.Delete(renamingFilePath);
                    break;
                }
                catch (IOException)
                {
                    token.ThrowIfCancellationRequested();
                }
            }
            //не будем удалять сырые данные так как их необходимо будет потом удалить

            return new RecordExporterInternalResult(firstOutputFileName, renamingFilePath);
        }
    }
}
