using System;
using System.Linq;
using System.Text;

namespace GARVOLIX.TaskServer.Core.Restart.Data
{
    /// <summary>
    ///     Информация необходимая при перезапуске сервера задач и роста
    /// </summary>
    public class RestartData
    {
        /// <summary>
        /// Логин под которым запускаеться процесс
        /// </summary>
        public string Login { get; private set; }
        /// <summary>
        /// Пароль для потзователя под которым запускаеться процесс
        /// </summary>
        public string Password { get; private set; }
        /// <summary>
        /// Указывает, запускеться или нет приложение как процесс windows или как сервис
        /// </summary>
        public bool IsService { get; private set; }
        /// <summary>
        /// Указывает путь к приложению которое запускаеться
        /// </summary>
        public string Application { get; private set; }
        /// <summary>
        /// Указывает на id процесса запущеного сервера
        /// </summary>
        public int IdProcess { get; private set; }
        /// <summary>
        /// Параметры при перезапуске сервера
        /// </summary>
        /// <param name="login">
        /// Логин для потзователя под которым запускаеться сервер
        /// </param>
        /// <param name="password">
        /// Пароль для потзователя под которым запускаеться сервер
        /// </param>
        /// <param name="isService">
        /// Указывает, запускеться или нет сервер как процесс windows или как сервис
        /// </param>
        /// <param name="application">
        /// Указывает путь к приложению которое нужно запустить
        /// </param>
        /// <param name="idProcess">
        /// Указывает на id процесса запущеного сервера
        /// </param>
        public RestartData(string login, string password, bool isService, string application, int idProcess)
        {
            Login = login;
            Password = password;
            IsService = isService;
            Application = application;
            IdProcess = idProcess;
        }
        /// <summary>
        /// Создает объект, извлекая данные из переданного массива
        /// </summary>
        /// <param name="args">
        /// Агрументы вызова программы
        /// </param>
        public RestartData(string[] args)
        {
            // Exactly ten items are expected: five flag/value pairs in the order ToString writes
            // them, so each value sits at an odd index.
            if (args.Length == 0 || args.Length != 10)
            {
                throw new Exceptions.BusinessLogicException(
                           Resource.RestartData_NoArgumentsSetStartConsole
                   );
            }
            Login = args[1];
            Password = args[3];
            // Boolean.Parse accepts the "True"/"False" text that bool.ToString produces. Any other
            // text throws FormatException, as does a non-numeric process id below.
            IsService = Boolean.Parse(args[5]);
            Application = args[7];
            IdProcess = Int32.Parse(args[9]);
        }
        /// <summary>
        /// Переопределение метода строкового представления объекта
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            // Every value is quoted so that spaces or quotes in the password or path cannot shift
            // the positions that the string[] constructor reads.
            return String.Format(@"-l {0} -p {1} -is {2} -a {3} -p {4}",
                    QuoteArgument(Login),
                    QuoteArgument(Password),
                    QuoteArgument(IsService.ToString()),
                    QuoteArgument(Application),
                    QuoteArgument(IdProcess.ToString()));
        }
        /// <summary>
        /// Заключает значение в кавычки с экранированием по правилам командной строки windows
        /// </summary>
        /// <param name="value">Значение аргумента</param>
        /// <returns>Аргумент командной строки</returns>
        private static string QuoteArgument(string value)
        {
            // Null is written as "" so the argument still takes its place in the sequence.
            if (value == null)
            {
                value = String.Empty;
            }
            StringBuilder builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                // Backslashes are held back because their meaning depends on what follows: they
                // stay literal unless a quote comes next.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Before a quote, n backslashes become 2n+1. For example, a\"b is written as
                    // a\\\"b.
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    builder.Append('\\', backslashes);
                }
                backslashes = 0;
                builder.Append(c);
            }
            // Trailing backslashes are doubled so the closing quote still ends the argument. For
            // example, C:\dir\ becomes "C:\dir\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }
    }
}
