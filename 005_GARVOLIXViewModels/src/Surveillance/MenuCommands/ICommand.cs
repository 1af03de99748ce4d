using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Методы обновления и выполнения команды, а также получения заголовка, идентификатора, состояния команды и гиперссылки на обработчик.
    /// Также обеспечивается доступ к коллекции параметров, с которыми вызывается команда, и свойству, с которым вызывается обработчик.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Обработчик.
        /// </summary>
        ICommandHandler Handler { get; }

        /// <summary>
        /// Данные.
        /// </summary>
        MenuItemData Data { get; }

        /// <summary>
        /// Состояние
        /// </summary>
        CommandState State { get; }

        /// <summary>
        /// Параметры.
        /// </summary>
        Dictionary<string, object> Parameters { get; }

        /// <summary>
        /// Дочерние команды.
        /// </summary>
        CommandList ChildCommands { get; }

        /// <summary>
        /// Установка или получение значения, определяющего, является ли команда командой по умолчанию.
        /// </summary>
        bool IsDefault { get; set; }

        /// <summary>
        /// Проверка, проверка можно ли выполнять команду.
        /// </summary>
        bool CanExecute();

        /// <summary>
        /// Обновление в кнопке меню, её состояния, заголовка и подсказки.
        /// </summary>
        void Update();

        /// <summary>
        /// Выполнение метода команды.
        /// </summary>
        /// <returns>
        /// Возвращает true, если выполнение команды имело место.
        /// </returns>
        bool Execute();

        /// <summary>
        /// Получение значения указанного параметра (по ключу).
        /// </summary>
        /// <param name="key">Значение ключа.</param>
        object GetParameter(string key);

        /// <summary>
        /// Получение значения указанного параметра (по ключу и соответствующему типу).
        /// </summary>
        /// <param name="key">Идентификаторы ключей.</param>
        T GetParameter<T>(string key);
    }
}
