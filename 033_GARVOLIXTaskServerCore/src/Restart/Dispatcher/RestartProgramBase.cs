using System.Diagnostics;
using System.IO;
using System.Reflection;
using GARVOLIX.Exceptions;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.Core.Restart.Dispatcher
{
    /// <summary> Предок для всех исполнителей рестарта </summary>
    public abstract class RestartProgramBase
    {
        /// <summary>
        /// id процесса сервиса задач
        /// </summary>
        protected readonly int _idProcess;

        #region --Конструкторы--

        /// <summary>
        /// Инициализирует экземпляр класса 
        /// и устанавливает ссылку на сервис задач
        /// </summary>
        /// <param name="idProcess">ID процесса запущенного сервиса задач</param>
        protected RestartProgramBase(int idProcess)
        {
            // Stored for derived classes; this class never reads it.
            _idProcess = idProcess;
        }

        #endregion
        
        /// <summary>
        /// Обеспечивает запуск консольной программы GARVOLIX.ServerControl для рестарта
        /// </summary>
        /// <param name="restartData">Информация необходимая при перезапуске севсера задач и роста</param>
        protected void ExecuteProcess(RestartData restartData)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(restartData, "restartData");

            // The tool is looked up beside this assembly, not in the current directory.
            // GARVOLIX.ServerControl.exe must therefore be deployed in the same folder.
            string processPath = Assembly.GetExecutingAssembly().Location;

            string path = Path.Combine(Path.GetDirectoryName(processPath), "GARVOLIX.ServerControl.exe");

            Process process = new Process
                                  {
                                      StartInfo =
                                          {
                                              FileName = path, 
                                              Arguments = restartData.ToString()                                                       
                                          }
                                  };
            // Returns as soon as the tool starts. Nothing waits for it to exit or checks its exit
            // code.
            process.Start();
        }
    }
}
