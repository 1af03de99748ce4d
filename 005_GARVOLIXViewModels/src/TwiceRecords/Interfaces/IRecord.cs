namespace GARVOLIX.ViewModels.TwiceRecords.Interfaces
{
    /// <summary>
    /// Запись для дубликата
    /// </summary>
    public interface IRecord<T> where T : class
    {
        /// <summary>
        /// T is the record itself, so Get returns the underlying object.
        /// </summary>
        T Get { get; }
        string Descripton { get; }
    }
}
