/*
 * Names the three snapshot sources: ArchiveLocal, ArchiveDevice and Live.
 */
namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
    public enum MarshalSnapshotTypes
    {
        ArchiveLocal,
        ArchiveDevice,
        Live
    }
}
