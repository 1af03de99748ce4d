using System.Collections.Generic;
using GARVOLIX.Client.Device.GroupConfig;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    /// <summary>
    /// Интерфейс представления шаблона
    /// </summary>
    public interface IGroupTemplateVm
    {
        /// <summary>
        /// Нужен ли этот шаблон только в том случае, если он редактируется в данный момент
        /// </summary>
        bool IsEditor { get; }

        /// <summary>
        /// Нужен ли этот шаблон только в том случае, если он создается в данный момент
        /// </summary>
        bool IsCreator { get; }

        /// <summary>
        /// Настройка шаблона
        /// </summary>
        ICollection<clSettingValue> Values { get; }

        /// <summary>
        /// Можно ли на основе данного шаблона создать 
        /// </summary>
        bool CanCreate { get; }
    }
}
