using System;
using System.Collections.Generic;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    /// <summary>
    /// Интерфейс для представления группового шаблона
    /// </summary>
    public interface IGroupTemplateViewVm
    {
        /// <summary>
        /// Сбросить представление шаблона и вью-модель будет готова к отображению нового или изменённого шаблона
        /// </summary>
        /// <param name="templateType"></param>
        void Reset(clGroupTemplateType templateType);

        /// <summary>
        /// Установить значения шаблона в представление
        /// </summary>
        /// <param name="template"></param>
        void SetTemplate(clGroupTemplate template, bool forEdit, bool forCreate = true);

        /// <summary>
        /// Является ли шаблон для редактирования
        /// </summary>
        bool IsEditor { get; }

        /// <summary>
        /// Является ли шаблон для создания
        /// </summary>
        bool IsCreator { get; }

        /// <summary>
        /// Raised when the user picks another template type, so the template view model is rebuilt.
        /// </summary>
        event EventHandler<TempalateTypeChangedEventArgs> OnTemplateTypeChanged;

        /// <summary>
        /// Вью-модель шаблона
        /// </summary>
        IGroupTemplateVm TemplateVm { get; }

        /// <summary>
        /// Текущий шаблон на основе нового шаблона
        /// </summary>
        clGroupTemplate Template { get; }

        /// <summary>
        /// Коллекция типов шаблонов
        /// </summary>
        IEnumerable<clGroupTemplateType> TemplateTypes { get; set; }

        /// <summary>
        /// Выбранный тип шаблона
        /// </summary>
        string TemplateTitle { get; set; }

        /// <summary>
        /// Событие, сигнализирующее о том, что вновь созданный шаблон, полученный с помощью Template, можно скопировать и применить к устройствам
        /// </summary>
        event EventHandler OnCreated; 

        /// <summary>
        /// Команда для создания нового шаблона при редактировании
        /// </summary>
        DelegateCommand CreateTemplate { get; }
       
    }
}
