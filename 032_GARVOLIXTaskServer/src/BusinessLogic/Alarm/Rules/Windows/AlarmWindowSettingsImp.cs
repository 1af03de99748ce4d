/*
 * Loads and saves the single alarm window settings object through its repository. When nothing is
 * stored, Load returns a new object flagged as created; otherwise it clears that flag. Either way
 * it stamps the repository's Guid on the result. Save runs the repository save inside a
 * read-uncommitted transaction.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.Repository.Interfaces.Alarm;
using GARVOLIX.TaskServer.Core.Trx;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Windows
{
    public class AlarmWindowSettingsImp : IAlarmWindowSettingsImp
    {
        readonly IAlarmWindowSettingsRepository _alarmWindowSettingsRepository = IoCServiceServer.Instance.Get<IAlarmWindowSettingsRepository>();

        /// <summary> Загрузить из БД объект настроек </summary>
        /// <returns> Объект настроек</returns>
        public MarshalAlarmWindowSettings Load()
        {
            var data = _alarmWindowSettingsRepository.Load();

            if (data == null)
            {
                data = new MarshalAlarmWindowSettings();
                data.SetCreated();
            }
            else
            {
                data.ResetCreated();
            }
            // Set for both branches, so a fresh default and a stored record carry the same
            // repository identifier.
            data.Guid = _alarmWindowSettingsRepository.Guid;
            
            return data;
        }

        /// <summary> Сохранить данные по окнам тревог в БД </summary>
        /// <param name="data"> Данные,которые необходимо сохранить</param>
        public void Save(MarshalAlarmWindowSettings data)
        {
            var tx = new Tx();
            tx.RequiredReadUncommitted(() => _alarmWindowSettingsRepository.Save(data));
        }
    }
}
