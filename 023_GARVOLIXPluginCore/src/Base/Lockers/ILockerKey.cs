namespace GARVOLIX.PluginCore.Base.Lockers
{
    /// <summary>
    /// Locker base interface ILockerKey
    /// </summary>
    public interface ILockerKey
    {
        /// <summary>
        /// Default kay compare function
        /// </summary>
        bool Equals(object key);
    }
}
