namespace GARVOLIX.Repository.Interfaces.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Интерфейс операций с репозиторием
    /// </summary>
    /// <typeparam name="T">Тип объекта управляемого репозиторием</typeparam>
    public interface IRepository<T>
    {
        /// <summary>
        /// Table backing this repository.
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// Добавление новой записи в репозиторий
        /// </summary>
        /// <param name="mEntity">Объект соответствующией записи в репозитории</param>
        void Create(T mEntity);

        void Update(T mEntity);

        void Delete(T mEntity);

        /// <summary>
        /// Results may come from a cache; ClearGetAllCache drops it.
        /// </summary>
        List<T> GetAll();

        T GetByGuid(Guid guid);

        /// <summary>
        /// Removes every row.
        /// </summary>
        void ClearTable();
        void ClearGetAllCache();
        /// <summary>
        /// Connection for callers that run their own commands.
        /// </summary>
        IDbConnection GetConnection();
        /// <summary>
        /// Adds a provider-specific parameter to a command's collection.
        /// </summary>
        void AddParameter(IDataParameterCollection collection, string name, object value);
    }
}
