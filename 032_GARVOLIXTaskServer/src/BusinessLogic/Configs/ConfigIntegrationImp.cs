using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Реализация бизнес-логики для конфигурации интеграции
    /// </summary>
    internal class ConfigIntegrationImp : ConfigBase<MarshalConfigIntegration,
        IConfigIntegrationRepository,
        IValidator<MarshalConfigIntegration>>,
        IConfigIntegrationImp
    {
        #region Реализация методов

        //Действия перед сохранением конфига
        protected override void BeforeSave(MarshalConfigIntegration mEntity)
        {
        }

        /// <summary>
        /// Метод для заполнения дополнительных свойств
        /// </summary>
        protected override void FillData(MarshalConfigIntegration mEntity, bool isLoadChild = true)
        {

        }
        #endregion
    }
}
