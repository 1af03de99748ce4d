using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Converters
{
    /// <summary>
    /// Этот этап предлагает файлу выбрать необходимый ему профиль выходной архитектуры
    /// </summary>
    class ToMpegConverterStep : ConverterStepBase
    {
        // Тип звука, по умолчанию аудио берется из оригинала, можно его изменить на libmp3lame
        private readonly string _targetAudioCodec;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ToMpegConverterStep"/>. 
        /// </summary>
        public ToMpegConverterStep(string audioCodec = null)
            : base(".mpeg")
        {
            // A null or empty codec leaves out the -acodec option, so the audio is copied from the
            // source.
            _targetAudioCodec = audioCodec;
        }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            var fileIn = CurrentInput[0] as ExportFile;

            ExportLogger.Debug(Core.Resource.ToMpegConverterStep_RepackingFileIntoMpeg);

            // Имя файла формируемого выходного файла
            string destFile = GetTempFileName();

            // Переупаковка в формат MPEG без пересоздания потоков
            // http://www.mplayerhq.hu/DOCS/HTML/ru/menc-feat-selecting-codec.html
            string arguments = string.Format(
                "-i \"{0}\" -codec copy {2} \"{1}\"",
                fileIn.FileName,
                destFile,
                string.IsNullOrEmpty(_targetAudioCodec) ? string.Empty : "-acodec " + _targetAudioCodec);

            bool result = FFmpegProcess.RunSync(arguments, token);

            if (result)
            {
                // A successful exit does not guarantee an output file, so its existence is checked
                // before it is passed on.
                if (!System.IO.File.Exists(destFile))
                {
                    ExportLogger.Error(Core.Resource.ToMpegConverterStep_NoOutputFile);
                }
                else
                {
                    currentOutput.OutputData.Add(new ExportFile(fileIn, destFile, true));
                }
            }
            else
            {
                ExportLogger.Debug(Core.Resource.ToMpegConverterStep_RepackingFailed);

                // Удаляем выходной файл, если он существует
                DeleteFile(destFile);
            }

            return currentOutput;
        }
    }
}
