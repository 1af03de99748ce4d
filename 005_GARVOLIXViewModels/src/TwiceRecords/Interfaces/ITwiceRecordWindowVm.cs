namespace GARVOLIX.ViewModels.TwiceRecords.Interfaces
{
    /// <summary>
    /// Интерфейс Window с никальными записями
    /// </summary>
    public interface ITwiceRecordWindowVm<T, R>
       where T : class, ITwiceRecordBaseVm<R>
       where R : class, IRecord<R>
    {
        /// <summary>
        /// Window-level holder of the duplicates control VM.
        /// </summary>
        ITwiceRecordControlBaseVm<T, R> TwiceRecordControlVm { get; }
    }
}
