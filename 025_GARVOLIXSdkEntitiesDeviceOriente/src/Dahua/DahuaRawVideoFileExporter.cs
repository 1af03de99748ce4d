using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer;

namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    public class DahuaRawVideoFileExporter
    {
        #region Поля

        private readonly string _dahuaRawVideoFilePath;
        private readonly uint _dahuaRecommendedSourceBufferSize = 512*1000;

        private int _port;
        private FAviConvertCallback _cbAviConvertCallback;
        private string _firstOutputFileName;
        private int partCounter;
        private List<string> _outFileParts;
        #endregion

        public DahuaRawVideoFileExporter(string dahuaRawVideoFilePath)
        {
            _dahuaRawVideoFilePath = dahuaRawVideoFilePath;
        }

        public string DahuaRawVideoFilePath
        {
            get { return _dahuaRawVideoFilePath; }
        }


        /// <summary>
        /// Выполняет экспорт видео-файла во внутреннем формате видео-файла оборудования Dahua.
        /// В результате экспорта получаются файлы формата AVI. Для удобства поиска AVI-файлов, их названия изменяются после экспорта.
        /// Именно они будут возвращены в объекте <type>List&lt;string&gt;</type> по окончанию метода.
        /// </summary>
        /// <exception cref="RawFileNotExistException">Если файл, на который указывает свойство <c>DahuaRawVideoFilePath</c> не существует (физически отсутствует). </exception>
        /// <returns>Список AVI-файлов. Если файл сплошной (без перерывов видео), то список будет содержать один элемент.</returns>
        public IEnumerable<string> Export(string firstOutputFileName)
        {
            if (!File.Exists(DahuaRawVideoFilePath))
                throw new RawFileNotExistException(DahuaRawVideoFilePath);

            _outFileParts = new List<string>();

            _firstOutputFileName = firstOutputFileName;

            // Получить свободный порт
            DhPlay.GetFreePort(out _port);

            // Легальный метод получения потока
            DhPlay.SetStreamOpenMode(_port, StreamOpenModes.STREAME_FILE);
            // Открываем input буфер для передачи видео
            DhPlay.OpenStream(_port, IntPtr.Zero, 0, _dahuaRecommendedSourceBufferSize);
            // Start decode
            DhPlay.Play(_port, IntPtr.Zero);

            // Stored in a field so the native player keeps a live delegate for the whole
            // conversion.
            _cbAviConvertCallback = CbAviConvertCallback;
            // Важно! Включаем конвертирование в AVI
            DhPlay.StartAviConvert(_port, _firstOutputFileName, _cbAviConvertCallback);
            // The first file name is recorded up front; each later part is appended by the
            // callback when the encoder starts a new file.
            _outFileParts.Add(_firstOutputFileName);

            using (FileStream fs = new FileStream(_dahuaRawVideoFilePath, FileMode.Open))
            {
                long readBytes = 0;
                byte[] localBuffer = new byte[8192];
                long fileLength = fs.Length;
                while (readBytes < fileLength)
                {
                    // Reads at most 8192 bytes per pass; with 20000 bytes left the chunk is 8192,
                    // with 3000 left it is 3000.
                    long remainForRead = (fileLength - readBytes) >= 8192 ? 8192 : fileLength - readBytes;
                    int readFromFile = fs.Read(localBuffer, 0, (int) remainForRead);
                    // InputData fails while the player's source buffer is full, so the same chunk
                    // is retried every 10 ms until accepted.
                    while (!DhPlay.InputData(_port, localBuffer, readFromFile))
                    {
                        Thread.Sleep(10);
                    }
                    readBytes += readFromFile;
                }
            }
            uint bufferSize;
            uint remainSize;
            // Waits until both source buffer measures reach zero so all fed data is decoded and
            // written before conversion stops.
            do
            {
                bufferSize = DhPlay.GetBufferValue(_port, BufferType.SourceBuffer);
                remainSize = DhPlay.GetSourceBufferRemain(_port);
                Thread.Sleep(5);
            } while ((bufferSize + remainSize) > 0);
            // Teardown runs in reverse order of setup: stop conversion, stop decoding, close the
            // stream, then release the port.
            DhPlay.StopAviConvert(_port);
            DhPlay.Stop(_port);
            DhPlay.CloseStream(_port);
            DhPlay.ReleasePort(_port);

            return _outFileParts;
        }

        /// <summary>
        /// Called by the player when the media changes and a new output file is needed; it sets the
        /// name of the next part.
        /// </summary>
        private void CbAviConvertCallback(int port, MediaChangeType mediaChangeType, IntPtr userData, ref int ifContinue,
                                          System.Text.StringBuilder newFileName)
        {
            NewExportedFileNameRequestedEventArgs args = new NewExportedFileNameRequestedEventArgs(mediaChangeType);

            // Always 1, so the encoder keeps writing after every change.
            ifContinue = 1; // Пусть, пишет 

            // OutputFilePartSize == 0 => вся информация писатеяс в единый файл
            // mediaChangeType == MediaChange_Size => Кодировщик завершает выдачу данных в текущий файл и начинает записывать новые кодированные данные в новый файл. 
            // Если установить ifContinue в 0, кодировщик прекращает выдачу данных. 

            if (!string.IsNullOrEmpty(args.NewFileName))
            {
                newFileName.Clear();
                newFileName.Append(_firstOutputFileName);
                newFileName.Append("_");
                // Parts are numbered in the order the callback is invoked, starting at 1.
                newFileName.Append(++partCounter);
            }
            else
            {
                // For "C:\out\clip.avi" and the first part this yields "C:\out\clip_1.avi",
                // keeping the extension after the number.
                newFileName.Append(Path.GetDirectoryName(_firstOutputFileName)).Append(@"\").
                    Append(Path.GetFileNameWithoutExtension(_firstOutputFileName)).Append("_").
                    Append(++partCounter).Append(Path.GetExtension(_firstOutputFileName));
            }

            // Each generated part name is added so Export returns every file written.
            _outFileParts.Add(newFileName.ToString());
        }
    }


}
