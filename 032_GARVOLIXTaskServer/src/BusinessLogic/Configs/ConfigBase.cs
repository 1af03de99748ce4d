using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Базовая бизнес-логика для конфигурации артефакта
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TR"></typeparam>
    /// <typeparam name="TV"></typeparam>
    internal abstract class ConfigBase<T, TR, TV> 
        : BusinessLogicBaseImp<T, TR, TV>,
        IConfigBase<T>
        where T : class,IMarshalObject 
        where TR : class,IConfigBaseRepository<T> 
        where TV : class,IValidator<T>
    {
        #region Implementation of IConfigBase<T>

        /// <summary>
        /// Возвращает конфиг по Guid серверной конфигурации
        /// </summary>
        /// <param name="guidServerConfig">guid серверной конфигурации</param>
        /// <returns>Конфиг</returns>
        public T GetByServerConfig(Guid guidServerConfig)
        {
            // Children are not loaded for configs fetched this way (isLoadChild is false).
            T marshalGeneric = _repository.GetByServerConfig(guidServerConfig);
            if (marshalGeneric != null)
                FillData(marshalGeneric, false);

            return marshalGeneric;
        }
        #endregion
    }
}
