/*
 * Loads and saves the system log settings through the repository, substituting a default keeping
 * period when nothing is stored.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    class SystemLogSettingsImp : ISystemLogSettingImp
    {
        readonly ISystemLogSettingRepository _systemLogSettingRepository = IoCServiceServer.Instance.Get<ISystemLogSettingRepository>();

        public MarshalSystemLogSettings Load()
        {
            MarshalSystemLogSettings settings = _systemLogSettingRepository.Load();
            //  Если настройки не найдены, создаем с настройками по умолчанию.
            if (settings == null)
            {
                settings = new MarshalSystemLogSettings
                    {
                        KeepingDay = 30,        //  Количество дней по умолчанию – 30
                    };
                settings.SetCreated();
            }
            else
            {
                //  Иначе возвращаем настройки, установив признак их существования в БД.
                settings.ResetCreated();
            }
            // Set in both branches, so default settings carry the repository's Guid just as loaded
            // ones do.
            settings.Guid = _systemLogSettingRepository.Guid;
            return settings;
        }

        public void Save(MarshalSystemLogSettings data)
        {
            var tx = new Tx();
            // The repository write runs inside the delegate passed to Tx.RequiredReadUncommitted
            // rather than being called directly.
            tx.RequiredReadUncommitted(() => _systemLogSettingRepository.Save(data));
        }
    }
}
