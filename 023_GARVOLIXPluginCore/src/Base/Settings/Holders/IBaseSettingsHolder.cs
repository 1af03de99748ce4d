using System;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Base.Settings.Holders
{
    /// <summary>
    /// Интерфейс - описывает держателя всех данных настроек.
    /// </summary>
    public interface IBaseSettingsHolder
    {
        /// <summary>
        /// Метод - добавление или обновления данных.
        /// </summary>
        /// <typeparam name="T">тип контейнера данных.</typeparam>
        /// <param name="key">ключ.</param>
        /// <param name="value">контейнер данных.</param>
        void AddOrUpdate<T>(IKeySettings key, T value);  

        /// <summary>
        /// Метод - выборка всех ключей по уникальному идентификатору устройства.
        /// </summary>
        /// <param name="device">уникальный идентификатор открытого устройства.</param>
        /// <returns>результат - список ключей.</returns>
        IEnumerable<IKeySettings> GetKeys(Guid device);       

        /// <summary>
        /// Метод - выборка данных по ключу.
        /// </summary>
        /// <typeparam name="T">тип контейнера данных.</typeparam>
        /// <param name="key">ключ.</param>
        /// <returns>результат - контейнер данных.</returns>
        T GetByKey<T>(IKeySettings key);

        /// <summary>
        /// Метод - удаление данных по ключу.
        /// </summary>
        /// <param name="key">ключ.</param>
        void RemoveByKey(IKeySettings key);

        /// <summary>
        /// Метод - очистка держателя.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Интерфейс - описывает ключ доступа.
    /// </summary>
    public interface IKeySettings
    {
        /// <summary>
        /// Свойство - название ключа.
        /// </summary>
        string KeyName { get; }

        /// <summary>
        /// Свойство - типизация ключа.
        /// </summary>
        Type SettingType { get; }
    }
}
