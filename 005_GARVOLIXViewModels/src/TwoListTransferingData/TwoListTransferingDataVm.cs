using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.TwoListTransferingData
{
    /// <summary>
    /// Базавая ViewModel, для справочников с двусторонним переносом данных.
    /// </summary>
    /// <typeparam name="T">Тип объектов списка</typeparam>
    public abstract class TwoListTransferingDataVm<T> : ViewModelBase, ITwoListTransferingDataVm<T>
        where T : class, IItemListTransferingData
    {
        #region Private fields

        private ObservableCollection<T> _initSourceLeft;
        private ObservableCollection<T> _initsourceRight;
        private bool _isLoading;
        private string _moveLeftToolTip;
        private string _moveRightToolTip;

        #endregion Private fields

        #region Protected fields

        /// <summary>
        /// Левый список.
        /// </summary>
        protected readonly ObservableCollection<T> _sourceLeft = new ObservableCollection<T>();

        /// <summary>
        /// Правый список.
        /// </summary>
        protected readonly ObservableCollection<T> _sourceRight = new ObservableCollection<T>();

        #endregion Protected fields

        #region Protected constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="leftName">Подпись левого списка.</param>
        /// <param name="rightName">Подпись правого списка.</param>
        /// <param name="isReadOnly">Только для чтения.</param>
        protected TwoListTransferingDataVm(string leftName, string rightName, bool isReadOnly = false)
            : this(new ObservableCollection<T>(), new ObservableCollection<T>(), leftName, rightName, isReadOnly)
        { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="sourceLeft">Левый список.</param>
        /// <param name="sourceRight">Правый список.</param>
        /// <param name="leftName">Подпись левого списка.</param>
        /// <param name="rightName">Подпись правого списка.</param>
        /// <param name="isReadOnly">Только для чтения.</param>
        protected TwoListTransferingDataVm(ObservableCollection<T> sourceLeft, ObservableCollection<T> sourceRight,
                                                           string leftName, string rightName, bool isReadOnly = false)
        {
            // The snapshots are copies taken before the lists are used, so later moves change
            // _sourceLeft and _sourceRight but not the baseline IsEdit compares against.
            _initSourceLeft = ObservableCollectionHelper.ToObservableCollection(sourceLeft.ToList());
            _initsourceRight = ObservableCollectionHelper.ToObservableCollection(sourceRight.ToList());

            // The passed collections themselves become the working lists, so the caller sees every
            // move made in them.
            _sourceLeft = sourceLeft;
            _sourceRight = sourceRight;
            LabelLeft = leftName;
            LabelRight = rightName;
            // Read-only mode only disables the buttons through binding; the commands and Move
            // methods themselves do not check this flag.
            IsEnableButton = !isReadOnly;
        }

        #endregion Protected constructors

        #region Protected methods

        /// <summary>
        /// Метод проверяет условие для перемещения информации из правого списка на левый.
        /// </summary>
        /// <returns>Возвращает True если верно.</returns>
        protected virtual bool CanMoveLeftInternal()
        {
            // Depends on SelectedRight being kept in sync by the view; the setter raises no
            // notification.
            return SelectedRight.Count > 0;
        }

        /// <summary>
        /// Метод перемещает информацию из правого списка на левый.
        /// </summary>
        protected virtual void MoveLeftInternal()
        {
            MoveNode(SelectedRightData, SourceRight, SourceLeft);
        }

        /// <summary>
        /// Метод перемещает всю информацию из правого списка на левый.
        /// </summary>
        protected virtual void MoveLeftAllInternal()
        {
            MoveAll(SourceRight, SourceLeft);
        }

        /// <summary>
        /// Метод проверяет условие для перемещения информации из левого списка на правый.
        /// </summary>
        /// <returns>Возвращает True если верно.</returns>
        protected virtual bool CanMoveRightInternal()
        {
            return SelectedLeft.Count > 0;
        }

        /// <summary>
        /// Метод перемещает информацию из левого списка на правый.
        /// </summary>
        protected virtual void MoveRightInternal()
        {
            MoveNode(SelectedLeftData, SourceLeft, SourceRight);
        }

        /// <summary>
        /// Метод перемещает всю информацию из левого списка на правый.
        /// </summary>
        protected virtual void MoveRightAllInternal()
        {
            MoveAll(SourceLeft, SourceRight);
        }

        /// <summary>
        /// Метод перемещает выбранные элементы.
        /// </summary>
        /// <param name="selectedSource">Выбранный источник.</param>
        /// <param name="source">Источник.</param>
        /// <param name="destionation">Назначение.</param>
        protected virtual void MoveNode(ObservableCollection<T> selectedSource, ObservableCollection<T> source,
                                                                         ObservableCollection<T> destionation)
        {
            // The selection is copied with ToList because the loop removes items from
            // selectedSource while walking it.
            foreach (var node in selectedSource.ToList())
            {
                // An item whose key already exists in the destination stays selected and stays in
                // the source, so a partial move leaves those items where they were.
                if (destionation.All(ds => ds.Key != node.Key))
                {
                    destionation.Add(node);
                    selectedSource.Remove(node);
                    source.Remove(node);
                }
            }
        }

        /// <summary>
        /// Метод перемещает всю информацию из источника в назначение.
        /// </summary>
        /// <param name="source">Источник.</param>
        /// <param name="destionation">Назначение.</param>
        protected virtual void MoveAll(ObservableCollection<T> source, ObservableCollection<T> destionation)
        {
            // Iterates a copy so the source can be cleared afterwards without touching a list
            // being enumerated.
            foreach (var node in source.ToList())
            {
                if (destionation.All(ds => ds.Key != node.Key))
                {
                    destionation.Add(node);
                }
            }
            // The source is cleared even for items skipped as duplicate keys, so those items are
            // dropped from both lists rather than kept. Example: source keys 1,2 and destination
            // key 2 leaves destination 2,1 and an empty source.
            source.Clear();
        }

        #endregion Protected methods

        #region ITwoListTransferingDataVm<T> Members

        /// <summary>
        /// Получает признак редактирования.
        /// будет возвращать True в случае изменения данных в форме 
        /// </summary>
        public bool IsEdit
        {
            get
            {
                // The value is computed on each read and no change notification is raised for it,
                // so bindings are not refreshed by moves.
                return CheckIsEdit();
            }
        }

        /// <summary>
        /// Получает признак загрузки.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            protected set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Подпись для левого списка.
        /// </summary>
        public string LabelLeft { get; private set; }

        /// <summary>
        /// Левый список.
        /// </summary>
        public ObservableCollection<T> SourceLeft
        {
            get
            {
                return _sourceLeft;
            }
        }

        /// <summary>
        /// Holds the raw selection objects from the view; SelectedLeftData casts them to T on each
        /// read.
        /// </summary>
        private List<object> _selectedLeft = new List<object>();

        /// <summary>
        /// Выбранные элементы левого списка.
        /// </summary>
        public List<object> SelectedLeft
        {
            get { return _selectedLeft; }
            set
            {
                _selectedLeft = value;
            }
        }

        /// <summary>
        /// Выбранные данные левого списка.
        /// </summary>
        public ObservableCollection<T> SelectedLeftData
        {
            get { return GetSelectedData(_selectedLeft); }
        }

        /// <summary>
        /// Подпись для правого списка.
        /// </summary>
        public string LabelRight { get; private set; }

        /// <summary>
        /// Правый список.
        /// </summary>
        public ObservableCollection<T> SourceRight
        {
            get
            {
                return _sourceRight;
            }
        }

        private List<object> _selectedRight = new List<object>();

        /// <summary>
        /// Выбранные элементы правого списка.
        /// </summary>
        public List<object> SelectedRight
        {
            get { return _selectedRight; }
            set
            {
                _selectedRight = value;
            }
        }

        /// <summary>
        /// Выбранные данные правого списка.
        /// </summary>
        public ObservableCollection<T> SelectedRightData
        {
            get { return GetSelectedData(_selectedRight); }
        }

        private bool _isEnableButton = true;

        /// <summary>
        /// Получить\Установить признак доступности кнопок.
        /// </summary>
        public bool IsEnableButton
        {
            get { return _isEnableButton; }
            set
            {
                _isEnableButton = value;
                RaisePropertyChanged("IsEnableButton");
            }
        }

        /// <summary>
        /// Получает команду перемещения в левый список.
        /// </summary>
        public DelegateCommand MoveLeft
        {
            get
            {
                // A new command is created on every read, so each binding gets its own instance.
                return new DelegateCommand(MoveLeftInternal, CanMoveLeftInternal);
            }
        }

        /// <summary>
        /// Получает команду перемещения всех тегов в левый список.
        /// </summary>
        public DelegateCommand MoveLeftAll
        {
            get
            {
                // No CanExecute is given, so the move-all command is always executable, even with
                // an empty source.
                return new DelegateCommand(MoveLeftAllInternal);
            }
        }

        /// <summary>
        /// Получает команд перемещения в правый список.
        /// </summary>
        public DelegateCommand MoveRight
        {
            get
            {
                return new DelegateCommand(MoveRightInternal, CanMoveRightInternal);
            }
        }

        /// <summary>
        /// Получает команду перемещения всех тегов в правый список.
        /// </summary>
        public DelegateCommand MoveRightAll
        {
            get
            {
                return new DelegateCommand(MoveRightAllInternal);
            }
        }

        /// <summary>
        /// Получить комманду Add
        /// </summary>
        public virtual DelegateCommand AdditionalCommand => null;

        /// <summary>
        /// Инициализирует и заполняет списки объектами.
        /// </summary>
        /// <param name="sourceLeft">Объекты левого списка.</param>
        /// <param name="sourceRight">Объекты правого списка.</param>
        public void Initialization(ObservableCollection<T> sourceLeft, ObservableCollection<T> sourceRight)
        {
            // Only the left collection is used as the lock object; the right one is read under the
            // same lock.
            lock (sourceLeft)
            {
                // The baseline is the incoming data, taken before duplicate keys are filtered out,
                // so incoming data with repeated keys makes IsEdit true right after
                // initialization.
                _initSourceLeft = ObservableCollectionHelper.ToObservableCollection(sourceLeft.ToList());
                _initsourceRight = ObservableCollectionHelper.ToObservableCollection(sourceRight.ToList());

                // The working lists are refilled in place rather than replaced, because they are
                // readonly and bound by the view.
                InitializationInternal(SourceLeft, sourceLeft);
                InitializationInternal(SourceRight, sourceRight);
            }
        }

        /// <summary>
        /// Метод возвращает данные левого списка и запоминает текущее состояние списков как исходное.
        /// </summary>
        public ObservableCollection<T> GetSourceLeft()
        {
            // Taking the result resets the baseline, so IsEdit is false until the next move.
            _initSourceLeft = ObservableCollectionHelper.ToObservableCollection(_sourceLeft.ToList());
            _initsourceRight = ObservableCollectionHelper.ToObservableCollection(_sourceRight.ToList());

            return _sourceLeft;
        }

        /// <summary>
        /// Получить/установить сообщение описывающее действие кнопки MoveLeft
        /// </summary>
        public string MoveLeftToolTip {
            get { return _moveLeftToolTip; }
            protected set {
                // Assigning an unchanged value raises no PropertyChanged.
                if(_moveLeftToolTip == value)
                    return;
                _moveLeftToolTip = value;
                RaisePropertyChanged(() => MoveLeftToolTip);
            }
        }

        /// <summary>
        /// Получить/установить сообщение описывающее действие кнопки MoveRight
        /// </summary>
        public string MoveRightToolTip
        {
            get { return _moveRightToolTip; }
            protected set
            {
                if (_moveRightToolTip == value)
                    return;
                _moveRightToolTip = value;
                RaisePropertyChanged(() => MoveRightToolTip);
            }
        }

        #endregion ITwoListTransferingDataVm<T> Members

        /// <summary>
        /// Получить видимость кнопки AdditionalCommand
        /// </summary>
        public virtual Visibility AdditionalCommandVisibility => Visibility.Collapsed;

        /// <summary>
        /// Получить подпись AdditionalCommand
        /// </summary>
        public virtual string AdditionalCommandCaption => string.Empty;

        #region Private methods

        private void InitializationInternal(ObservableCollection<T> destionation, ObservableCollection<T> sources)
        {
            destionation.Clear();
            foreach (var source in sources)
            {
                // The first item with a given key wins; later items with the same key are skipped.
                if (destionation.All(s => s.Key != source.Key))
                {
                    destionation.Add(source);
                }
            }
        }

        private ObservableCollection<T> GetSelectedData(List<object> sources)
        {
            // Selected objects that are not T become null entries in the result.
            return ObservableCollectionHelper.ToObservableCollection(sources.Select(source => source as T).ToList());
        }

        /// <summary>
        /// Метод проверяет изменилось ли содержимое источников.
        /// </summary>
        /// <returns>Возвращает True в случае изменения данных на форме.</returns>
        protected virtual bool CheckIsEdit()
        {
            return CheckIsEdit(_initSourceLeft, _sourceLeft) || CheckIsEdit(_initsourceRight, _sourceRight);
        }

        /// <summary>
        /// Метод проверяет изменился ли источник с первоначальными данными.
        /// </summary>
        /// <param name="initSource">Первоначальная коллекция объектов.</param>
        /// <param name="source">Конечная коллекция объектов.</param>
        /// <returns>Возвращает True, в случае если произошли различия между объектами.</returns>
        private bool CheckIsEdit(ObservableCollection<T> initSource, ObservableCollection<T> source)
        {
            // A null on either side means "not edited" rather than an exception.
            if (initSource != null && source != null)
            {
                // A different count alone marks the list as edited, which also catches duplicate
                // keys in one list that the key check below would miss.
                if (initSource.Count != source.Count)
                { return true; }

                // Only keys are compared. Equal counts plus every current key being present in the
                // snapshot count as unchanged, so reordering or swapping an item for another with
                // the same key is not an edit. Example: initial keys 1,2,3 and current keys 3,1,2
                // gives false.
                if (source.Any(sl => initSource.All(isl => isl.Key != sl.Key)))
                { return true; }
            }

            return false;
        }

        #endregion Private methods
    }
}
