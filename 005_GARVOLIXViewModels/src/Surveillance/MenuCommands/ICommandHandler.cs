namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Методы проверки, что команда может выполниться, подготовки к выполнению, отображению и сообщения о завершении обработки.
    /// </summary>
    public interface ICommandHandler
    {
        /// <summary>
        /// Проверка можно ли выполнять команду.
        /// </summary>
        /// <param name="command">Команда.</param>
        bool CanExecute(ICommand command);

        /// <summary>
        /// Подготовка к выполнению команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        bool BeforeExecute(ICommand command);

        /// <summary>
        /// Выполнение команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        void Execute(ICommand command);

        /// <summary>
        /// Сообщение, что вызванная команда завершилась.
        /// </summary>
        /// <param name="command">Команда.</param>
        void Update(ICommand command);
    }
}
