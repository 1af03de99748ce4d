using System.Globalization;
using System.Threading;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core
{
    /// <summary>
    /// Start of a server node (the main server or a satellite). OnStart fills the handler holders
    /// and then runs the node's own initialization; OnStop reports the stop and closes the WCF hosts.
    /// The program sets Instance before calling OnStart, so that a stop request can reach it while
    /// startup is still running.
    /// </summary>
    public abstract class Starter
    {
        public static Starter Instance { get; set; }

        /// <summary>
        /// The repository given to OnStart; null on a satellite, which persists nothing.
        /// </summary>
        protected IExecutedTaskRepository ExecutedTaskRepository { get; private set; }

        /// <summary>
        /// Старт сервера: handlers first, then the node's initialization.
        /// </summary>
        public virtual void OnStart(string[] args, IExecutedTaskRepository executedTaskRepository)
        {
            Logger.Write(Resource.Starter_StartingServer);
            ExecutedTaskRepository = executedTaskRepository;
            // Calls this node makes to other nodes carry its call context in the "Context" header.
            CustomRequestInstance.Instance = new CustomRequest();

            FillHolders();
            Initialize();
        }

        /// <summary>
        /// Остановка сервера по внешнему запросу. The hosts are closed even when the stop steps fail.
        /// </summary>
        public virtual void OnStop()
        {
            try
            {
                OnServerStopped();
            }
            finally
            {
                WcfStarter.Close();
            }
        }

        /// <summary>
        /// Fills the task handler and message handler holders before anything can receive a task or
        /// a message.
        /// </summary>
        protected virtual void FillHolders()
        {
            RegisterTaskHandlers();
            Logger.Write(Resource.Starter_TaskHolderTheirHandlersFilled);

            RegisterMessageHandlers();
            Logger.Write(Resource.Starter_MessageHandlerCompleted);
        }

        /// <summary>
        /// Регистрация обработчиков задач. Derived starters add the handlers of their node.
        /// </summary>
        protected virtual void RegisterTaskHandlers()
        {
        }

        /// <summary>
        /// Регистрация обработчиков сообщений.
        /// </summary>
        protected abstract void RegisterMessageHandlers();

        /// <summary>
        /// The node's own start steps, after the holders are filled.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// Конфигурирует точки входа для получения сетевых запросов.
        /// </summary>
        protected abstract void ConfigureNetworkEndpoints();

        /// <summary>
        /// Creates and starts the node's task dispatcher.
        /// </summary>
        protected abstract void InitializeTaskDispatcher(IExecutedTaskRepository executedTaskRepository);

        /// <summary>
        /// Server messages and resources are given in the language the machine was installed in,
        /// whatever the account the server runs under; threads started later take it too.
        /// </summary>
        protected void SetUiCulture()
        {
            CultureInfo culture = CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// Событие инициализации сервера.
        /// </summary>
        protected virtual void OnServerStarted()
        {
            Logger.Write(Resource.ActionsAfterServerStart);
        }

        /// <summary>
        /// Событие деинициализации сервера.
        /// </summary>
        protected virtual void OnServerStopped()
        {
            Logger.Write(Resource.ActionsAfterServerStopped);
        }
    }
}
