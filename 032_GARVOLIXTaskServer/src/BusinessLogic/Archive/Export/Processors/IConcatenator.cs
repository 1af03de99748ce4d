using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors
{
    /// <summary>
    /// Интерфейс конкатенатора видеофайлов
    /// </summary>
    public interface IConcatenator
    {
        /// <summary>
        /// Конкатенация входных файлов без потери качества
        /// </summary>
        /// <param name="inputFiles">Входные файлы</param>
        /// <param name="outputFile">Выходной файл</param>
        /// <param name="token">Токен отмены</param>
        /// <returns>True, если конкатенация завершена успешно</returns>
        Task<bool> ConcatAsync(IEnumerable<string> inputFiles, string outputFile, CancellationToken token);

        /// <summary>
        /// Конкатенация входных файлов без потери качества
        /// </summary>
        /// <param name="inputFiles">Входные файлы</param>
        /// <param name="outputFile">Выходной файл</param>
        /// <param name="token">Токен отмены</param>
        /// <returns>True, если конкатенация завершена успешно</returns>
        bool Concat(IEnumerable<string> inputFiles, string outputFile, CancellationToken token);
    }
}
