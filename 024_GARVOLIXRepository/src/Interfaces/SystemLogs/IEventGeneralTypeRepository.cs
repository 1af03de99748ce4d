/*
 * Repository contract for MarshalEventGeneralType, using only the generic IRepository members.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    public interface IEventGeneralTypeRepository : IRepository<MarshalEventGeneralType>
    {
    }
}
