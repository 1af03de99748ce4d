namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

    /// <summary>
    /// Репозиторий для выборки из таблицы просмотра событий.
    /// Поскольку эта таблица формируется непосредственно СУБД или запросом,
    /// то интерфейс для работы с этой таблицей не стандартный.
    /// Для этой цели используется специальный интерфейс.
    /// </summary>
    public interface ISystemLogViewRepository
    {
        /// <summary>
        /// Count caps the number of rows returned.
        /// </summary>
        List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count);

        /// <summary>
        /// Same without a type filter.
        /// </summary>
        List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, int count);
    }
}
