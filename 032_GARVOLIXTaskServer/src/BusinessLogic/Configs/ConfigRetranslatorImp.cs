using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs
{
    /// <summary>
    /// Реализация бизнес-логики для конфигурации ретранслятора
    /// </summary>
    internal class ConfigRetranslatorImp : ConfigBase<MarshalConfigRetranslator,
        IConfigRetranslatorRepository,
        IValidator<MarshalConfigRetranslator>>,
        IConfigRetranslatorImp
    {
        #region Реализация методов

        //Действия перед сохранением конфига
        //Делает все буквы в протоколе строчными   
        protected override void BeforeSave(MarshalConfigRetranslator mEntity)
        {
            // The protocol is lowercased before matching, so "NET.TCP" and "net.tcp" are stored
            // the same way.
            mEntity.Protocol = mEntity.Protocol.ToLower();
            // Any lowercase substring of "net.tcp", such as "tcp" or "net", becomes "net.tcp"; an
            // empty protocol also matches and is replaced.
            if ("net.tcp".Contains(mEntity.Protocol))
                mEntity.Protocol = "net.tcp";
        }

        /// <summary>
        /// Метод для заполнения дополнительных свойств
        /// </summary>
        protected override void FillData(MarshalConfigRetranslator mEntity, bool isLoadChild = true)
        {

        }
        #endregion
    }
}
