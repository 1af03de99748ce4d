/*
 * Wraps one alarm template (clTemplate) for editing: the name and the triggers are copied into
 * view model state, with each trigger wrapped in a TriggerVm numbered from 1. The template object
 * and the _triggersVm list are the shared state for every member. Reload refreshes the template
 * and rebuilds that list, and GetTemplate writes the name back and appends triggers the template
 * lacks. AddOrUpdate and Remove match triggers by TriggerGuid. The private helpers find another
 * trigger of the same type with a matching source and build a confirmation message about it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// Класс ViewModel для шаблона тревог
    /// </summary>
    public class TemplateVm : ViewModelBase, ITemplateVm
    {
        /// <summary>
        /// Шабло тревог
        /// </summary>
        private readonly clTemplate _template;
        /// <summary>
        /// Имя шаблона
        /// </summary>
        private string _name;
        /// <summary>
        /// Коллекция триггеров
        /// </summary>
        private readonly List<ITriggerVm> _triggersVm = new List<ITriggerVm>();

        public TemplateVm(clTemplate template)
        {
            // The null check runs before any field is set, so no half-initialized instance
            // escapes.
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            _template = template;
            // Name and TriggersVm are filled here, so they are usable as soon as the constructor
            // returns.
            InitializationTemplateData(template);
        }
                    
        #region Implementation of ITemplateVm

        /// <summary>
        /// Идентификатор шаблона
        /// </summary>
        public Guid TemplateGuid
        {
            // The Guid is read from the template each time, so it follows the template after
            // Reload.
            get { return _template.Guid; }
        }

        /// <summary>
        /// Имя тревожного шаблона
        /// </summary>
        public string Name
        {
            get { return _name; }
            // InitializationTemplateData sets Name through this setter, so bindings are notified
            // on construction and on every Reload.
            set { _name = value; RaisePropertyChanged(() => Name); }
        }

        /// <summary>
        /// Коллекция триггеров этого шаблона
        /// </summary>
        public ReadOnlyCollection<ITriggerVm> TriggersVm
        {
            // AsReadOnly wraps the live list, so triggers added or removed later show through a
            // wrapper a caller already holds.
            get { return _triggersVm.AsReadOnly(); }
        } 

        /// <summary>
        /// Перезагружает(обновляет) шаблон тревоги
        /// </summary>
        public void Reload()
        {
            // Properties are reloaded first so the rebuild reads the refreshed name and triggers;
            // the rebuild then replaces every trigger view model, dropping ones not yet written
            // back.
            _template.LoadProperties();
            this.InitializationTemplateData(_template);
        }

        /// <summary>
        /// Получить Шаблон тревог
        /// </summary>
        /// <returns></returns>
        public clTemplate GetTemplate()
        {
            _template.Name = Name;
           
            foreach (var triggerVm in TriggersVm)
            {
                // Triggers whose Guid is already in the template are left as they are; only
                // unknown ones are appended, so repeated calls do not add duplicates.
                var trigger = _template.Triggers.FirstOrDefault(tr => tr.Guid == triggerVm.TriggerGuid);
                if (trigger == null)
                {
                    _template.Triggers.Add(triggerVm.GetTrigger());
                } 
            }
            return _template;
        }

        /// <summary>
        /// Добавить или обновить данные тригера
        /// </summary>
        /// <param name="triggerVm"></param>
        public void AddOrUpdate(ITriggerVm triggerVm)
        {

            // A new Guid appends the given object; a known Guid updates the stored view model from
            // it, and the given object itself is not kept.
            var trVm = _triggersVm.FirstOrDefault(trVm2 => trVm2.TriggerGuid == triggerVm.TriggerGuid);
            if (trVm == null)
            {
                _triggersVm.Add(triggerVm);
            }
            else
            {
                trVm.Update(triggerVm);
            }
        }

        /// <summary>
        /// Вопрос о замене источника
        /// </summary>
        /// <param name="triggerVm">Триггер</param>
        /// <param name="triggerSourceTwice">Триггер имеющий такую источник</param>
        /// <returns>true - Источник можно заменить</returns>
        private bool MessageBoxTwiceSource(ITriggerVm triggerVm, ITriggerVm triggerSourceTwice)
        {
            // The text holds a header, the existing trigger's source and optional parameter, a
            // replace header, then the new trigger's source and optional parameter, with blank
            // lines between blocks.
            var message = new StringBuilder();

            message.AppendLine(Resources.TemplateVm_MessageBoxTwiceSource_Trigger);
            message.AppendLine();
            message.AppendFormat(Resources.TemplateVm_MessageBoxTwiceSource_Source, triggerSourceTwice.SourceDescription);
            if (!string.IsNullOrEmpty(triggerSourceTwice.ParameterDescription))
            {
                message.AppendLine();
                message.AppendFormat(Resources.TemplateVm_MessageBoxTwiceSource_Parameter, triggerSourceTwice.ParameterDescription);
            }
            message.AppendLine();
            message.AppendLine();
            message.AppendLine(Resources.TemplateVm_MessageBoxTwiceSource_Replace);
            message.AppendLine();
            message.AppendFormat(Resources.TemplateVm_MessageBoxTwiceSource_Source, triggerVm.SourceDescription);
            if (!string.IsNullOrEmpty(triggerVm.ParameterDescription))
            {
                message.AppendLine();
                message.AppendFormat(Resources.TemplateVm_MessageBoxTwiceSource_Parameter, triggerVm.ParameterDescription);
            }
            // Only an Ok result counts as consent; any other dialog result means keep the existing
            // source.
            return MessageBoxTask.RunTask(message.ToString(), true, null) == DialogResultForm.Ok;
        }

        /// <summary>
        /// Возвращает другой тригер, имеющий такой источник
        /// </summary>
        /// <param name="triggerVm">Триггер для проверки но наличию источника</param>
        /// <returns>Тригер имеющий такой же источник. null - Источник уникальный</returns>
        private ITriggerVm GetTriggerSourceTwice(ITriggerVm triggerVm)
        {
            var trigger = triggerVm.GetTrigger();
            // Candidates are limited to triggers of exactly the same runtime type; a subclass does
            // not match its base.
            var triggers = _triggersVm.Where(trVm => trVm.GetTrigger().GetType() == trigger.GetType()).ToList();

            // Each branch handles one source type, leaves out the checked source by reference, and
            // then maps the chosen source back to its trigger view model.
            var channelSource = trigger.Source as clTriggerChannelSource;
            if (channelSource != null)
            {
                var channelSources = GetTriggerSources<clTriggerChannelSource>().Where(cs => cs != channelSource).ToList(); 
                // The first other channel source with the same Channel.Guid is chosen; for
                // example, two triggers on the same channel return the other one's source.
                var sourceTwice = channelSources.FirstOrDefault(cs => cs.Channel.Guid == channelSource.Channel.Guid && channelSources.Count(cs2 => cs2.Channel.Guid == cs.Channel.Guid) > 0);
                // The result is null when no candidate exists or when it belongs to a trigger of a
                // different type.
                return triggers.FirstOrDefault(trVm => trVm.GetTrigger().Source == sourceTwice);
            }

            var eventSource = trigger.Source as clTriggerEventSource;
            if (eventSource != null)
            {
                var eventSources = GetTriggerSources<clTriggerEventSource>().Where(es => es != eventSource).ToList(); 
                // For event sources any other event source is taken; no field of the source is
                // compared.
                var sourceTwice = eventSources.FirstOrDefault(es => es != null);
                return triggers.FirstOrDefault(trVm => trVm.GetTrigger().Source == sourceTwice);
            }

            var survSource = trigger.Source as clTriggerSurvSource;
            if (survSource != null)
            {
                var survSources = GetTriggerSources<clTriggerSurvSource>().Where(es => es != survSource).ToList();
                var sourceTwice = survSources.FirstOrDefault(es => es != null);
                return triggers.FirstOrDefault(trVm => trVm.GetTrigger().Source == sourceTwice);
            }

            var soundSource = trigger.Source as clTriggerSoundSource;
            if (soundSource != null)
            {
                var soundSources = GetTriggerSources<clTriggerSoundSource>().Where(es => es != soundSource).ToList();
                var sourceTwice = soundSources.FirstOrDefault(es => es != null);
                return triggers.FirstOrDefault(trVm => trVm.GetTrigger().Source == sourceTwice);
            }

            // Source types outside these four branches throw rather than return null.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Удалить триггер
        /// </summary>
        /// <param name="triggerVm">Тригер для удаления</param>
        public bool Remove(ITriggerVm triggerVm)
        {
            // The lookup is by Guid, so an unknown trigger returns false and nothing is changed.
            var trVm = _triggersVm.FirstOrDefault(trVm2 => trVm2.TriggerGuid == triggerVm.TriggerGuid);
            if (trVm == null)
            {
                return false;
            }
            var trigger = triggerVm.GetTrigger();
            // When IsCreated is false the trigger stays in the template, with edits reset and
            // marked deleted; otherwise it is taken out of the template's list directly.
            if (!trigger.IsCreated)
            {
                trigger.ResetEdited();
                trigger.SetDeleted();
            }
            else
            {
                _template.Triggers.Remove(trigger);
            }
            // The return value is the outcome of List.Remove on the passed object.
            return _triggersVm.Remove(triggerVm);
        }
        #endregion

        /// <summary>
        /// Инициализация данных вьюха
        /// </summary>
        /// <param name="template">Шаблон, с помощью которого создается вью</param>
        private void InitializationTemplateData(clTemplate template)
        {
            Name = template.Name;
            // Ids start at 1 and follow the template's trigger order, so the same order gives the
            // same ids after each Reload.
            int i = 1;
            // The list is cleared first so that a Reload does not stack new view models on top of
            // old ones.
            _triggersVm.Clear();
            // The loop reads _template.Triggers, not the argument; the constructor and Reload both
            // pass _template, so these are the same object.
            foreach (clTriggerBase tr in _template.Triggers)
            {
                this._triggersVm.Add(new TriggerVm(id: i, trigger: tr));
                i++;
            }
        }

        /// <summary>
        /// Получить источники тригеров
        /// </summary>
        /// <typeparam name="T">Тип источника тригера</typeparam>
        /// <returns>Список источников тригера</returns>
        protected List<T> GetTriggerSources<T>() where T : clTriggerSourceBase
        {
            // Sources not of type T, and null sources, are dropped by OfType.
            return _triggersVm.Select(trVm => trVm.GetTrigger().Source).OfType<T>().ToList();

        }

        /// <summary>
        /// Получить параметры тригеров
        /// </summary>
        /// <typeparam name="T">Тип параметра</typeparam>
        /// <returns>Список параметров</returns>
        protected List<T> GetTriggerParameters<T>() where T : clTriggerParametersBase
        {
            // Parameters are gathered the same way, with OfType keeping only parameters of type T.
            return _triggersVm.Select(trVm => trVm.GetTrigger().Parameters).OfType<T>().ToList();
        }
    }
}
