using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors
{
    /// <summary>
    /// Интерфейс резака видеофайлов
    /// </summary>
    public interface ICutter
    {
        /// <summary>
        /// Вырезает новый видеофайл из входного без потери качества
        /// </summary>
        /// <param name="inputFile">Входной файл</param>
        /// <param name="cutFrom">Точка начала резки</param>
        /// <param name="cutTo">Точка окончания резки</param>
        /// <param name="outputFile">Выходной файл</param>
        /// <param name="token">Токен отмены</param>
        /// <returns>True, если файл был нарезан успешно</returns>
        bool Cut(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token);

        /// <summary>
        /// Вырезает новый видеофайл из входного без потери качества
        /// </summary>
        /// <param name="inputFile">Входной файл</param>
        /// <param name="cutFrom">Точка начала резки</param>
        /// <param name="cutTo">Точка окончания резки</param>
        /// <param name="outputFile">Выходной файл</param>
        /// <param name="token">Токен отмены</param>
        /// <returns>True, если файл был нарезан успешно</returns>
        Task<bool> CutAsync(string inputFile, TimeSpan cutFrom, TimeSpan cutTo, string outputFile, CancellationToken token);
    }
}
