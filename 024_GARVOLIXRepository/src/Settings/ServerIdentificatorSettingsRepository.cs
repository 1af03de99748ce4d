/*
 * Settings repository fixed to the single settings record identified by EnumSettings.ServerId.
 * Load reads that record by this Guid, Save forwards to the base Save, and the explicit interface
 * property exposes the same Guid.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Nodes;
using GARVOLIX.MarshalObjects.Marshal.Settings;
using GARVOLIX.Repository.Interfaces.Settings;

namespace GARVOLIX.Repository.Settings
{
    public class ServerIdentificatorSettingsRepository : SettingsRepository<MarshalNodeSettings>,
                                            IServerIdentificatorSettingsRepository
    {
        protected override Guid Guid { get { return EnumSettings.ServerId; } }
        Guid IServerIdentificatorSettingsRepository.Guid { get { return Guid; } }

        public MarshalNodeSettings Load()
        {
            return GetByGuid(Guid);
        }

        /// <summary>
        /// The new modifier hides the base Save, but both paths end in the same base call.
        /// </summary>
        public new void Save(MarshalNodeSettings data)
        {
            base.Save(data);
        }

        protected override void BeforeRemove(Data.SETTINGS dbEntity)
        {

        }
    }
}
