using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.PresetTransfer;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PresetTransfer
{
    /// <summary>
    ///  ВМ страницы "Источник" в мастере для триггера смены ТВ. 
    /// </summary>
    public class WizardSourcePresetTransferStep : WizardTreeSourceStepBase
    {
        #region Конструктор

        /// <summary>
        ///  Конструктор.
        /// </summary>
        /// <param name="number">Номер страницы.</param>
        /// <param name="wisardTriggers">Собранные данные из мастера.</param>
        /// <exception cref="ArgumentException">Передан мастер не для триггера смены ТВ.</exception>
        public WizardSourcePresetTransferStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            // Checked only after the base constructor has already subscribed to the tree and
            // started the background load.
            if(wisardTriggers.Type != WizardTriggerType.PresetTransfer)
            {
                throw new ArgumentException("wisardTriggers");
            }

            // This may run before the background refresh has filled the tree; FillDataSource
            // repeats the marking afterwards.
            SetCheckedInTree<clTriggerPresetTransferChannel>();
        }

        #endregion

        #region Переопределённые методы

        /// <summary>
        ///  Заполнить дерево устройств.
        /// </summary>
        protected override void FillDataSource()
        {
            SetCheckedInTree<clTriggerPresetTransferChannel>();
        }

        /// <summary>
        ///  Найти канал.
        /// </summary>
        /// <param name="nodes">Все ноды.</param>
        /// <param name="trigger">Триггер с каналом.</param>
        /// <returns>Нода с каналом.</returns>
        protected override NodeViewData FindChannel(List<NodeViewData> nodes, clTriggerBase trigger)
        {
            var tr = trigger as clTriggerPresetTransferChannel;

            if(tr == null)
            {
                return null;
            }

            // Nodes match on channel Guid rather than reference. A trigger without a channel never
            // matches.
            return nodes.Where(node => node.NodeData is INodeChannel)
                .FirstOrDefault(ch => tr.Channel != null 
                    && ((INodeChannel) ch.NodeData).Channel.Guid == tr.Channel.Guid);
        }

        /// <summary>
        ///  Найти триггер для события.
        /// </summary>
        /// <returns>Триггер.</returns>
        protected override clTriggerBase FindTriggerForEvent()
        {
            // Only the first event trigger counts as the event trigger.
            return GetTriggers<clTriggerPresetTransferEvent>().FirstOrDefault();
        }

        /// <summary>
        ///  Получить триггеры источника.
        /// </summary>
        /// <returns>Список триггеров.</returns>
        protected override List<clTriggerBase> GetTriggers()
        {
            // Channel triggers come first, then event triggers, in a new list on each call.
            var list = new List<clTriggerBase>();

            List<clTriggerBase> triggersChannel = GetTriggers<clTriggerPresetTransferChannel>()
                    .Select(tr => (clTriggerBase) tr).ToList();

            List<clTriggerBase> triggersEvent = GetTriggers<clTriggerPresetTransferEvent>()
                    .Select(tr => (clTriggerBase) tr).ToList();

            list.AddRange(triggersChannel);
            list.AddRange(triggersEvent);

            return list;
        }

        /// <summary>
        /// Проверить есть триггер у данных устройства.
        /// </summary>
        /// <param name="triggers">Список триггеров.</param>
        /// <param name="guidChannel">Гуид устройства.</param>
        /// <returns>True - если есть.</returns>
        protected override bool CheckExistTriggers(List<clTriggerBase> triggers, Guid guidChannel)
        {
            // Event triggers and channel triggers without a channel are ignored.
            return triggers.OfType<clTriggerPresetTransferChannel>()
                .Any(tr => tr.Channel != null && tr.Channel.Guid == guidChannel);
        }

        /// <summary>
        /// Проверить присутствует ли ссылка на канал у данных, устройство данных удалили в конфигурациях прежде.
        /// </summary>
        /// <param name="guidChannels">Гаиды каналов.</param>
        /// <param name="trigger">Триггер.</param>
        /// <returns>True - присутствуют.</returns>
        protected override bool CheckExistChannel(List<Guid> guidChannels, clTriggerBase trigger)
        {
            var tr = trigger as clTriggerPresetTransferChannel;

            // Non-channel triggers report false. RemoveTriggers therefore drops every event
            // trigger except the one FindTriggerForEvent returns.
            if(tr == null)
            {
                return false;
            }

            // FirstOrDefault yields Guid.Empty when no selected Guid matches; that result is read
            // as the channel not being selected, so RemoveTriggers drops the trigger.
            var channel = guidChannels.FirstOrDefault(guid => tr.Channel != null && guid == tr.Channel.Guid);

            return channel != Guid.Empty;
        }

        /// <summary>
        /// Создать триггер для канала.
        /// </summary>
        /// <param name="channel">Канал устройства.</param>
        /// <returns>Триггер.</returns>
        protected override clTriggerBase CreateTriggerChannel(clChannel channel)
        {
            clTriggerPresetTransferChannel trigger;
            // Marked as newly created and not edited, with a fresh Guid, so each call produces a
            // distinct trigger.
            trigger = new clTriggerPresetTransferChannel
            {
                Guid = Guid.NewGuid(),
                IsCreated = true,
                IsEdited = false,
                Channel = channel
            };

            return trigger;
        }

        /// <summary>
        /// Создать триггер для события.
        /// </summary>
        /// <returns>Триггер.</returns>
        protected override clTriggerBase CreateTriggerEvent()
        {
            clTriggerPresetTransferEvent trigger;
            // Same markers as a channel trigger, but no channel is bound.
            trigger = new clTriggerPresetTransferEvent
            {
                Guid = Guid.NewGuid(),
                IsCreated = true,
                IsEdited = false,
            };

            return trigger;
        }
        #endregion;

        #region Публичные свойства

        public override string GroupBoxName
        {
            get
            {
                return Resources.Trigger_PresetTransfer;
            }
        }

        #endregion
    }
}
