/*
 * Streams settings repository with a parameterless Get and three setters that each write a single
 * value.
 */
namespace GARVOLIX.Repository.Interfaces.StreamsSettings
{
    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IStreamsSettingsRepository : IRepository<MarshalStreamsSettings>
    {
        MarshalStreamsSettings Get();

        /// <summary>
        /// This setter and the next take a bool each; SaveNumberOpenCells takes an int.
        /// </summary>
        void SaveSelectMainStream(bool count);
        
        void SaveSelectAdditionalStream(bool interval);
        
        void SaveNumberOpenCells(int count);
    }
}
