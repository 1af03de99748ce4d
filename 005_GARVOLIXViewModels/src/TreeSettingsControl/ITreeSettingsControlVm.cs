using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeSettingsControl.EventArgs;
using GARVOLIX.ViewModels.TreeSettingsDialog;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.TreeSettingsControl
{
    /// <summary>
    /// Интерфейс контрола выбора параметров дерева
    /// </summary>
    public interface ITreeSettingsControlVm
    {
        /// <summary>
        /// Событие клика по кнопке открытия окна с настройками
        /// </summary>
        event EventHandler<OpenSettigsListWindowEventArgs> OnOpen;

        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization();

        /// <summary>
        /// Контрол для взаимодействия с деревом
        /// </summary>
        ITreeViewControlVm TreeControlVm { get; set; }

        /// <summary>
        /// VM окна с настройками
        /// </summary>
        ITreeSettingsDialogWindowVm TreeSettingsDialogWindowVm { get; }

        /// <summary>
        /// Команда для открытия окна с настройками
        /// </summary>
        DelegateCommand OpenCommand { get; }
    }
}
