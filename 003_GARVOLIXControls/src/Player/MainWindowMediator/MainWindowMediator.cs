/*
 * Forwards main-window events between registered components, stored in a dictionary keyed by
 * component type. Each public method walks every stored component and, by a runtime type check,
 * passes the call on to those that implement IVideoPanel, ITimeControl or both. A component that
 * implements both interfaces gets the video-panel call first, then the time-control call, in the
 * same pass. Components must be registered through AddControl before a call can reach them, since
 * calls made earlier reach nobody. No state is kept besides the dictionary.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Controls.Player.TimePanel.Controls;
using GARVOLIX.Controls.Player.VideoPanel;
using GARVOLIX.Controls.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.Player.MainWindowMediator
{
    /// <summary>
    /// Класс взаимодействия между компонентами основного окна приложения
    /// </summary>
    internal class MainWindowMediator : IMainWindowMediator
    {
        /// <summary>
        /// Словарь компонентов для взаимодействия
        /// </summary>
        private readonly Dictionary<MainWindowControlTypes, IMainWindowControl> _controls = new Dictionary<MainWindowControlTypes, IMainWindowControl>();

        /// <summary>
        /// Добавить компонент
        /// </summary>
        /// <param name="type">Тип компонента</param>
        /// <param name="control">Компонент</param>
        public void AddControl(MainWindowControlTypes type, IMainWindowControl control)
        {
            // Only the first registration of each type is kept. A later AddControl with the same
            // type is ignored, leaving the earlier component in place, and the check also keeps
            // Dictionary.Add from throwing on a duplicate key.
            if (!_controls.ContainsKey(type))
            {
                _controls.Add(type, control);
            }
        }

        /// <summary>
        /// Отбрасывание узлов в ячейку просмотра видео
        /// </summary>
        /// <param name="nodes">Узлы</param>
        /// <param name="cellNumber">Индекс ячейки</param>
        public void Drop(List<NodeViewData> nodes, int cellNumber = -1)
        {
            // Every registered video panel gets the same nodes. The cell number is passed on
            // unchanged, including the default of -1, so the panel decides what -1 means.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is IVideoPanel)
                {
                    IVideoPanel videoPanel = (IVideoPanel)control;
                    videoPanel.DropNodes(nodes, cellNumber);
                }
            }
        }

        /// <summary>
        /// Построить временную шкалу
        /// </summary>
        /// <param name="info"></param>
        public void BuildTimeLine(BuildingTimelineInformation info)
        {
            // Only time controls build the time line. Video panels are not called here, unlike in
            // RefreshBuildTimeLine.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is ITimeControl)
                {
                    ((ITimeControl)control).BuildTimeLine(info);
                }
            }
        }

        /// <summary>
        /// Обновить временную шкалу
        /// </summary>
        /// <param name="dateTime"></param>
        public void RefreshBuildTimeLine(DateTime dateTime)
        {
            // Video panels only have their events refreshed, and dateTime is not passed to them.
            // For a component that is both, its events are refreshed before its time line is
            // rebuilt at dateTime.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is IVideoPanel)
                {
                    ((IVideoPanel)control).RefreshEvents();
                }
                if (control is ITimeControl)
                {
                    ((ITimeControl)control).RefreshBuildTimeLine(dateTime);
                }
            }
        }

        /// <summary>
        /// Установить время видео
        /// </summary>
        /// <param name="number"></param>
        /// <param name="time"></param>
        public void SetTimeVideo(int number, DateTime time)
        {
            // The same channel number and time go to both kinds of component, so the video
            // position and the time scale get the same value in one call.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is IVideoPanel)
                {
                    ((IVideoPanel)control).SetTimeVideo(number, time);
                }
                if (control is ITimeControl)
                {
                    ((ITimeControl)control).SetTimeVideo(number, time);
                }
            }
        }

        /// <summary>
        /// Добавить видеофайл
        /// </summary>
        /// <param name="number"></param>
        /// <param name="time"></param>
        public void AddFileVideo(int number, DateTime time, bool needSetPosition = false)
        {
            // needSetPosition reaches only video panels. Time controls receive just the number and
            // the time, for example AddFileVideo(2, t, true) calls AddFileVideo(2, t) on a time
            // control.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is IVideoPanel)
                {
                    ((IVideoPanel)control).AddFileVideo(number, time, needSetPosition);
                }
                if (control is ITimeControl)
                {
                    ((ITimeControl)control).AddFileVideo(number, time);
                }
            }
        }

        /// <summary>
        /// Установить канал
        /// </summary>
        /// <param name="number"></param>
        /// <param name="has"></param>
        public void SetChannel(int number, bool has)
        {
            // Only time controls learn whether a channel is present. Video panels are left
            // untouched.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is ITimeControl)
                {
                    ((ITimeControl)control).SetChannel(number, has);
                }
            }
        }

        /// <summary>
        /// Очистить временную шкалу
        /// </summary>
        /// <param name="cellNumber"></param>
        public void ClearTimeLine(int cellNumber)
        {
            // The cell number is passed to each time control as it is, with no range check here.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is ITimeControl)
                {
                    ITimeControl timePanel = (ITimeControl)control;
                    timePanel.ClearTimeLine(cellNumber);
                }
            }
        }

        /// <summary>
        /// Установить опорную дату (в той временной зоне, в которой отображается видео)
        /// <remarks>
        /// Опорная дата - 00:00:00 на установленную дату
        /// </remarks>
        /// </summary>
        /// <param name="date"></param>
        public void SetOriginDate(DateTime date)
        {
            // The date is passed on unchanged, without being cut to midnight here. Video panels do
            // not get the date directly: it goes to each of their video controls, and time
            // controls receive it through their own SetOriginDate.
            foreach (IMainWindowControl control in _controls.Values)
            {
                if (control is IVideoPanel)
                {
                    IVideoPanel videoPanel = (IVideoPanel)control;
                    // Goes through the panel's VideoControls as they stand at the time of the
                    // call, so video controls added to the panel later do not receive this date.
                    foreach (IVideoControl videoControl in videoPanel.VideoControls)
                    {
                        videoControl.SetOriginDate(date);
                    }
                }
                if (control is ITimeControl)
                {
                    ITimeControl timePanel = (ITimeControl)control;
                    timePanel.SetOriginDate(date);
                }
            }
        }
    }
}
