/*
 * Defines a list item keyed by a Guid with a display name, and a view model contract for moving
 * such items between a left and a right list. Each side has its source collection, an untyped
 * selection list and a typed selected-data collection. Initialization receives the starting
 * collections for both sides. Four commands move items one way or the other, selected or all, and
 * an extra command has its own caption and visibility.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.TwoListTransferingData
{
    /// <summary>
    /// Интерфейс эелемента списка
    /// </summary>
    public interface IItemListTransferingData
    {
        Guid Key { get; }
        string DisplayName { get; }
    }

    /// <summary>
    /// Интерфейс контрола переноса единиц из одного списка в другой
    /// </summary>
    public interface ITwoListTransferingDataVm<T> where T : IItemListTransferingData
    {
        bool IsEdit { get; }
        bool IsLoading { get; }

        string LabelLeft { get; }
        ObservableCollection<T> SourceLeft { get; }
        /// <summary>
        /// Selection is held as untyped objects, next to the typed SelectedLeftData collection.
        /// </summary>
        List<object> SelectedLeft { get; set; }
        ObservableCollection<T> SelectedLeftData { get; }

        string LabelRight { get; }
        ObservableCollection<T> SourceRight { get; }
        List<object> SelectedRight { get; set; }
        ObservableCollection<T> SelectedRightData { get; }

        bool IsEnableButton { get; set; }

        void Initialization(ObservableCollection<T> sourceLeft, ObservableCollection<T> sourceRight);

        DelegateCommand MoveLeft { get; }
        DelegateCommand MoveLeftAll { get; }
        DelegateCommand MoveRight { get; }
        DelegateCommand MoveRightAll { get; }
        DelegateCommand AdditionalCommand { get; }

        /// <summary>
        /// Returns the left-side collection as an ObservableCollection of T.
        /// </summary>
        ObservableCollection<T> GetSourceLeft();

        string MoveLeftToolTip { get; }

        string MoveRightToolTip { get; }

        Visibility AdditionalCommandVisibility { get; }

        string AdditionalCommandCaption { get; }
    }
}
