/*
 * Custom settings repository; GetAllSettings returns an ICollection, whereas the inherited GetAll
 * returns a List.
 */
namespace GARVOLIX.Repository.Interfaces.Configs
{
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface ICustomSettingsRepository : IRepository<MarshalCustomSetting>
    {
        ICollection<MarshalCustomSetting> GetAllSettings();
    }
}
