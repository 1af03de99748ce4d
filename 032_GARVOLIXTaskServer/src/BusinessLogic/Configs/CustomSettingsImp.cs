using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Реализация бизнес-логики для кастомных настроек
    /// </summary>
    internal class CustomSettingsImp : BusinessLogicBaseImp<MarshalCustomSetting,
        ICustomSettingsRepository,
        IValidator<MarshalCustomSetting>>,
        ICustomSettingsImp
    {
        #region Реализация методов
        /// <summary>
        /// Метод для заполнения дополнительных свойств
        /// </summary>
        protected override void FillData(MarshalCustomSetting mEntity, bool isLoadChild = true)
        {

        }

        /// <summary>
        /// Обновляет запись с данными конфигурацией в БД
        /// </summary>
        /// <param name="mEntity">Объект, обновляемого объекта</param>
        protected override void UpdateEntityInternal(MarshalCustomSetting mEntity)
        {
            // Only the base update runs; this override adds no extra behaviour.
            base.UpdateEntityInternal(mEntity);
        }
        #endregion
    }
}
