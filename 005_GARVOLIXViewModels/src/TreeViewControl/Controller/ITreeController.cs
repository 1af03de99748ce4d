using System;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Controller
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Интерфейс контроллера дерева
    /// </summary>
    public interface ITreeController : IDisposable
    {
        /// <summary>
        /// Синхронное обновление дерева
        /// </summary>
        void RefreshSync();
        /// <summary>
        /// Синхронное обновление дерева по параметрам
        /// </summary>
        void RefreshSync(TreeCreateParameters tcp);
        /// <summary>
        /// Асинхронное обновление дерева
        /// </summary>
        Task RefreshAsync();
        /// <summary>
        /// Асинхронное обновление дерева по параметрам
        /// </summary>
        Task RefreshAsync(TreeCreateParameters tcp);

        /// <summary>
        /// Синхронное обновление дерева по параметрам
        /// </summary>
        /// <param name="itemData">Нода, которую нужно обновить</param>
        void RefreshSync(ItemData itemData, TreeCreateParameters tcp);
        /// <summary>
        /// Асинхронное обновление дерева по параметрам
        /// </summary>
        /// <param name="itemData">Нода, которую нужно обновить</param>
        Task RefreshAsync(ItemData itemData, TreeCreateParameters tcp);

        #region Events

        /// <summary>
        /// Событие начала обновления дерева
        /// </summary>
        event EventHandler OnRefreshStart;
        /// <summary>
        /// Событие конца обновления дерева
        /// </summary>
        event EventHandler OnRefreshEnd;

        #endregion
    }
}
