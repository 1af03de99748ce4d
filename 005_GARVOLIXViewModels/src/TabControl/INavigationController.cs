using System;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Client.Device;
using System.Windows;
using GARVOLIX.Utils;
using DevExpress.Xpf.Core;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.ViewModels.TabCommandControls;

namespace GARVOLIX.ViewModels.TabControl
{
    /// <summary>
    /// Интерфейс контроллера навигации
    /// </summary>
    public interface INavigationController : IDisposable
    {
        /// <summary>
        /// ViewModel активного дерева для меню
        /// </summary>
        ITreeViewControlVm ActiveTreeControl { get; }
        /// <summary>
        /// Обновить активную вкладку
        /// </summary>
        void ActiveTabRefresh();
        /// <summary>
        /// Начало поиска
        /// </summary>
        void FindStarted(DateTime date);
    }
}
