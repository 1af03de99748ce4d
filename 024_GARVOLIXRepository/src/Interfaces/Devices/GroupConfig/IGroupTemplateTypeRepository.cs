/*
 * Repository contract for MarshalGroupTemplateType, using only the generic IRepository members.
 */
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Devices.GroupConfig
{
    public interface IGroupTemplateTypeRepository : IRepository<MarshalGroupTemplateType>
    {
    }
}
