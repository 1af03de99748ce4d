namespace GARVOLIX.ViewModels.TwiceRecords.Interfaces
{
    /// <summary>
    /// Интерфейс VM-класса для формы выбора записи
    /// </summary>
    public interface ITwiceRecordBaseVm<T> where T : class, IRecord<T>
    {
        /// <summary>
        /// Whether this duplicate pair is included in the result.
        /// </summary>
        bool IsChecked { get; set; }
        IRecord<T> OldRecord { get; }
        IRecord<T> NewRecord { get; }

        /// <summary>
        /// Descriptions of both records for display side by side.
        /// </summary>
        string OldRecordDescripton { get; }
        string NewRecordDescripton { get; }

        /// <summary>
        /// Record chosen to keep for this pair.
        /// </summary>
        T Selected { get; }
        /// <summary>
        /// Для какой записи сделали Новую или Удалить
        /// </summary>
        T Delete { get; }
    }
}
