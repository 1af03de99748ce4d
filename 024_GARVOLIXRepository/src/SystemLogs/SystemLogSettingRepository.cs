using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Settings;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.Settings;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.Repository.Settings;
using System;
namespace GARVOLIX.Repository.SystemLogs
{
    public class SystemLogSettingRepository : SettingsRepository<MarshalSystemLogSettings>, ISystemLogSettingRepository
    {
        #region ISystemLogSettingRepository Members
        /// <summary>
        /// All system log settings share one fixed GUID, so only one settings record exists for
        /// them.
        /// </summary>
        protected override Guid Guid
        {
            get { return EnumSettings.SystemLogSettings; }
        }
        /// <summary>
        /// The interface exposes the same fixed GUID through an explicit implementation, because
        /// the base property is protected.
        /// </summary>
        Guid ISystemLogSettingRepository.Guid
        {
            get { return Guid; }
        }

        /// <summary>
        /// Operació que obté la configuració de la traça del sistema
        /// </summary>
        /// <returns>Configuració de la traça de sistema</returns>
        public MarshalSystemLogSettings Load()
        {
            // The settings are loaded by that fixed GUID. What happens when the record is absent
            // depends on GetByGuid.
            return this.GetByGuid(this.Guid);
        }

        /// <summary>
        /// Operació que desa la configuració de la traça del sistema
        /// </summary>
        /// <param name="data">Configuració de la traça de sistema</param>
        public void Save(MarshalSystemLogSettings data)
        {
            base.Save(data);
        }

        #endregion

        /// <summary>
        /// Settings records own no child collections, so nothing is detached before removal.
        /// </summary>
        protected override void BeforeRemove(SETTINGS dbEntity)
        {
        }
    }
}
