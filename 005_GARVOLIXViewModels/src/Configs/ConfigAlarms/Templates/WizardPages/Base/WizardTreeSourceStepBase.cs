using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// ВМ страницы "Источник" в мастере. Обеспечивает источник состояния канала или события 
    /// </summary>
    public class WizardTreeSourceStepBase : WizardSourceStepBase
    {
        #region Поля

        /// <summary>
        /// Kept in step with the tree. In editor mode, choosing the event unchecks every channel,
        /// and the tree's IsChannelEventChanged turns the event off.
        /// </summary>
        private bool _isChannelEvent;
        
        /// <summary>
        ///  ВМ дерева устройств.  
        /// </summary>
        private readonly ITreeViewControlVm _treeVm;

        #endregion

        #region Конструктор


        /// <summary>
        ///  Конструктор.
        /// </summary>
        /// <param name="number">Номер страницы.</param>
        /// <param name="wisardTriggers">Собранные данные из мастера.</param>
        public WizardTreeSourceStepBase(int number, IWizardTriggers wisardTriggers) 
            : base(number, wisardTriggers)
        {
            // This calls the derived FindTriggerForEvent before the derived constructor body has
            // run, so overrides must not depend on derived fields. _treeVm is still null here,
            // which is why RaiseIsChannelEventChanged checks it.
            IsChannelEvent = FindTriggerForEvent() != null;

            // Editor mode shows radio buttons and hides the checkboxes. Any IsChannelEventChanged
            // raised by this tree clears IsChannelEvent.
            _treeVm = new TreeWizardVm
                {
                    VisibilityCheckBoxes = IsEditor ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible,
                    VisibilityRadioButtons = IsEditor ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed
                };

            ((TreeWizardVm) _treeVm).IsChannelEventChanged += TreeVm_IsChannelEventChanged;

            // Loads the tree off the calling thread. RefreshSync must finish before FillDataSource
            // marks the channels of existing triggers. A derived constructor may try to mark them
            // while the tree is still empty, so the marking is repeated here once the nodes exist.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    _treeVm.RefreshSync();
                    // Reset the select-all box before FillDataSource checks the channels of
                    // existing triggers.
                    _treeVm.IsSelectAllChecked = false;

                    FillDataSource();
                });
        }

        #endregion

        #region Публичные свойства

        /// <summary>
        ///  Выбрано ли событие канала.
        /// </summary>
        public bool IsChannelEvent
        {
            get
            {
                return _isChannelEvent;
            }
            set
            {
                // The setter always notifies, even when the value is unchanged.
                _isChannelEvent = value;
                RaiseIsChannelEventChanged();
            }
        }

        /// <summary>
        ///  Вм.
        /// </summary>
        public ITreeViewControlVm TreeViewControlVm
        {
            get
            {
                return _treeVm;
            }
        }
        
        #endregion

        #region Переопределённые публичные методы

        /// <summary>
        ///  Есть ли ошибка на странице.
        /// </summary>
        /// <returns>True если данных для продолжения работы мастера достаточно.</returns>
        public override bool IsValid()
        {
            // IsChecked is nullable and only true counts, so a null state never makes the page
            // valid.
            return IsChannelEvent 
                || (TreeViewControlVm.GetNodes<INodeChannel>().Any(node => node.IsChecked == true));
        }

        /// <summary>
        /// Применить изменения.
        /// </summary>
        public override void ApplyChanges()
        {
            #region Определение каналов

            // Same rule as IsValid: only nodes whose IsChecked is exactly true are used.
            List<NodeViewData> nodes = TreeViewControlVm.GetNodes<INodeChannel>().Where(node => node.IsChecked == true).ToList();

            // The cast assumes every node returned by GetNodes<INodeChannel> carries INodeChannel
            // data.
            List<clChannel> channels = nodes.Select(node => ((INodeChannel)node.NodeData).Channel).ToList();

            #endregion

            // This snapshot is taken before adding. Triggers created by AddTriggers are not in it,
            // so RemoveTriggers never removes them. Removal also iterates this list rather than
            // _wisardTriggers itself.
            List<clTriggerBase> triggers = GetTriggers();
            AddTriggers(channels, triggers);
            RemoveTriggers(channels, triggers);
        }

        #endregion

        #region Методы

        /// <summary>
        ///  Заполнить дерево триггерами для устройств.
        /// </summary>
        /// <typeparam name="T">Тип триггера.</typeparam>
        protected void SetCheckedInTree<T>() where T : clTriggerBase
        {
            List<NodeViewData> nodes = TreeViewControlVm.GetNodes<INodeChannel>();

            // Triggers whose channel has no node in the tree are skipped and leave nothing
            // checked.
            foreach (T trigger in GetTriggers<T>())
            {
                var channelNode = FindChannel(nodes, trigger);
                if (channelNode != null)
                {
                    TreeViewControlVm.SetIsChecked(channelNode, true, false, true);
                }
            }
        }

        /// <summary>
        ///  Заполнить дерево устройств.
        /// </summary>
        protected virtual void FillDataSource() { }

        /// <summary>
        /// Получить триггеры источника.
        /// </summary>
        /// <returns>Список триггеров.</returns>
        protected virtual List<clTriggerBase> GetTriggers()
        {
            // Base defaults give no triggers, no matches and no created triggers. Derived steps
            // override these for their own trigger types.
            return new List<clTriggerBase>();
        }

        /// <summary>
        /// Проверить есть триггер у данных устройства.
        /// </summary>
        /// <param name="triggers">Список триггеров.</param>
        /// <param name="guidChannel">Гуид устройства.</param>
        /// <returns>True - если есть.</returns>
        protected virtual bool CheckExistTriggers(List<clTriggerBase> triggers, Guid guidChannel)
        {
            return false;
        }


        /// <summary>
        /// Найти канал.
        /// </summary>
        /// <param name="nodes">Все ноды.</param>
        /// <param name="trigger">Триггер с каналом.</param>
        /// <returns>Нода с каналом.</returns>
        protected virtual NodeViewData FindChannel(List<NodeViewData> nodes, clTriggerBase trigger)
        {
            return null;
        }


        /// <summary>
        /// Проверить присутствует ли ссылка на канал у данных, устройство данных удалили в конфигурациях прежде.
        /// </summary>
        /// <param name="guidChannels">Гаиды каналов.</param>
        /// <param name="trigger">Триггер.</param>
        /// <returns>True - присутствуют.</returns>
        protected virtual bool CheckExistChannel(List<Guid> guidChannels, clTriggerBase trigger)
        {
            return false;
        }

        /// <summary>
        /// Создать триггер для канала.
        /// </summary>
        /// <param name="channel">Канал устройства.</param>
        /// <returns>Триггер.</returns>
        protected virtual clTriggerBase CreateTriggerChannel(clChannel channel)
        {
            return null;
        }

        /// <summary>
        /// Создать триггер для события.
        /// </summary>
        /// <returns>Триггер.</returns>
        protected virtual clTriggerBase CreateTriggerEvent()
        {
            return null;
        }

        /// <summary>
        /// Найти триггер для события.
        /// </summary>
        /// <returns>Триггер.</returns>
        protected virtual clTriggerBase FindTriggerForEvent()
        {
            return null;
        }
        
        #endregion

        #region Приватные методы

        /// <summary>
        /// Добавить выбранные триггеры.
        /// Список каналов с триггерами list0, список всех выбранных каналов.
        /// Если канала нет в списке триггеров, для него создаем триггер.
        /// </summary>
        /// <param name="channels">Список каналов list2.</param>
        /// <param name="triggers">Список триггеров list1.</param>
        private void AddTriggers(List<clChannel> channels, List<clTriggerBase> triggers)
        {
            #region Добавление новых выбранных каналов

            clTriggerBase trigger;

            // Список каналов для которых создаём триггеры
            foreach (clChannel channel in channels)
            {
                // A channel that already has a trigger keeps it, so applying twice creates no
                // duplicates.
                if (!CheckExistTriggers(triggers, channel.Guid))
                {
                    trigger = CreateTriggerChannel(channel);
                    _wisardTriggers.Add(trigger);
                }
            }

            #endregion;

            #region Добавление события канала

            // At most one event trigger is added; an existing one is reused.
            if (IsChannelEvent)
            {
                var triggEvent = FindTriggerForEvent();

                // Если нету триггера события, то добавляем
                if (triggEvent == null)
                {
                    trigger = CreateTriggerEvent();
                    _wisardTriggers.Add(trigger);
                }
            }

            #endregion;
        }

        /// <summary>
        /// Удалить ненужные триггеры.
        /// Список каналов с триггерами list0, список всех выбранных каналов.
        /// Если канала нет в списке выбранных, для него удаляем триггер.
        /// </summary>
        /// <param name="channels">Список каналов list2.</param>
        /// <param name="triggers">Список триггеров list1.</param>
        private void RemoveTriggers(List<clChannel> channels, List<clTriggerBase> triggers)
        {
            #region Удаление ненужных каналов

            List<Guid> guidChannels = channels.Select(ch => ch.Guid).ToList();
            foreach (clTriggerBase trigger in triggers)
            {
                // The event trigger is kept here whatever the channel selection; only the block
                // below removes it, when IsChannelEvent is off. Channel triggers whose channel is
                // no longer checked are removed.
                if (trigger != FindTriggerForEvent() && !CheckExistChannel(guidChannels, trigger))
                {
                    _wisardTriggers.Remove(trigger);
                }
            }

            #endregion

            #region Удаление события, если выключена соответствующая кнопка 

            if (!IsChannelEvent)
            {
                var triggerForEvent = FindTriggerForEvent();

                if (triggerForEvent != null)
                {
                    _wisardTriggers.Remove(triggerForEvent);
                }
            }

            #endregion;
        }

        #endregion

        #region Переопределённые свойства

        public override string GroupBoxName
        {
            get
            {
                return Resources.Trigger_AlarmChannel;
            }
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Оповещение об изменениях выбора узла события.
        /// </summary>
        private void RaiseIsChannelEventChanged()
        {
            // In editor mode the event and a channel selection exclude each other. _treeVm is null
            // while the base constructor sets the flag.
            if (_isChannelEvent && IsEditor)
            {
                if (_treeVm != null) 
                    _treeVm.SetAllChecked(false);
            }

            base.RaisePropertyChanged("IsChannelEvent");
        }

        /// <summary>
        /// Обработчик события IsChannelEventChanged.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы события.</param>
        private void TreeVm_IsChannelEventChanged(object sender, EventArgs e)
        {
            // Any change signal from the tree turns the event source off.
            IsChannelEvent = false;
        }

        #endregion
    }
}
