using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.Dialogs;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Exceptions;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Keeps CellVms in step with the view's cells and grows the layout to the next scheme with
    /// more cells when the current one cannot hold what is being added.
    /// </summary>
    public class BaseSurveillanceLayoutPanelController : ISurveillanceLayoutPanelController
    {
        /// <summary>
        /// Дова элемент интерфейса
        /// </summary>
        protected ISurveillanceLayoutPanelView _view;

        /// <summary>
        /// Окно сохранения раскладки
        /// </summary>
        private readonly ISaveSurveillanceWindowVm _saveSurveillanceWindowVm;

        /// <summary>
        /// Схема наблюдения
        /// </summary>
        public clGridScheme Scheme
        {
            get
            {
                // Before any grid is applied this falls back to the default grid's scheme and
                // caches it; ApplyGrid and SetNextSystemScheme overwrite the cache.
                return _gridScheme ?? (_gridScheme = clSurvGrid.GetDefaultSurvGrid().Scheme);
            }
        }

        /// <summary>
        /// Флаг - идет ли инициализация
        /// </summary>
        public bool IsInitialization { get; set; }

        #region IBaseController

        /// <summary>
        /// Регистрация интерфейса
        /// </summary>
        /// <param name="view"></param>
        public void SetControllerView(IView view)
        {
            // Only the first view is kept; later calls are ignored, so a panel cannot be moved to
            // another view.
            if (_view == null)
            {
                _view = (ISurveillanceLayoutPanelView)view;
            }
        }

        /// <summary>
        /// Получение зарегистрированного интерфейса
        /// </summary>
        /// <returns></returns>
        public ISurveillanceLayoutPanelView GetControllerView()
        {
            return _view;
        }

        #endregion

        #region ISurveillanceLayoutPanelController

        private readonly CommandDispatcher _dispatcher = new CommandDispatcher();

        /// <summary>
        /// Коллекция контроллеров ячеек в окне наблюдения
        /// </summary>
        public AsyncObservableCollection<ISurveillanceCellController> CellVms { get; private set; }

        /// <summary>
        /// Ячейка наблюдения на которой сейчас выбрана
        /// </summary>
        public ISurveillanceCellController SelectedCellVm { get; set; }

        /// <summary>
        /// StrGrid для окна наблюдения
        /// </summary>
        public clSurvGrid Grid { get; protected set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public BaseSurveillanceLayoutPanelController()
        {
            CellVms = new AsyncObservableCollection<ISurveillanceCellController>();
        }

        /// <summary>
        /// Применить новую schema
        /// </summary>
        public virtual void ApplyGrid(clSurvGrid grid)
        {
            // Grid and the cached scheme are set before the view is told, so Scheme already
            // returns the new layout while the view applies it.
            Grid = grid;
            _gridScheme = grid.Scheme;
            _view.ApplyScheme(grid.Scheme);
        }

        /// <summary>
        /// Подготовить к добавлению ячейки на раскладку. Выполняется до реального добавления ячейки AddCell,
        /// можно выполнить авторезайз ячеек, время отрисовки которых занимает не много времени по сравнениею с VideoPlayer
        /// </summary>
        public void PrepareAddCell(ISurveillanceCellController cellVm)
        {
            // The view is prepared before the cell is listed; the Contains check keeps a cell
            // listed once when both PrepareAddCell and AddCell run for it.
            _view.PrepareAddCell(cellVm);

            if (!CellVms.Contains(cellVm))
                CellVms.Add(cellVm);
        }

        /// <summary>
        /// Добавляет ячейку с каналом на сетку окна просмотра
        /// </summary>
        /// <param name="cellVm">Добавялемая ячейка</param>
        /// <param name="isSelected">Добавленная ячейка будет сразу в выделенном состоянии</param>
        public virtual void AddCell(ISurveillanceCellController cellVm, bool isSelected = true)
        {
            _view.AddCell(cellVm, isSelected);

            // A cell already added by PrepareAddCell is not listed twice.
            if (!CellVms.Contains(cellVm))
                CellVms.Add(cellVm);
        }

        /// <summary>
        /// Удаляет ячейку с каналом с сетки окна просмотра
        /// </summary>
        /// <param name="cellVm"></param>
        public virtual void RemoveCell(ISurveillanceCellController cellVm)
        {
            _view.RemoveCell(cellVm);
            CellVms.Remove(cellVm);
        }

        /// <summary>
        /// Удаляет все ячейки с сетки окна просмотра
        /// </summary>
        public virtual void RemoveAll()
        {
            _view.RemoveAll();
            CellVms.Clear();
        }

        /// <summary>
        /// Подготовит панель к добавлению указанного кол-ва ячеек
        /// </summary>
        public void Prepare(int position, int countAddingCells)
        {
            //Получим нужное число ячеек
            var requiredCellsCount = position + countAddingCells;

            // Example: position 3 and 5 new cells need 8 cells; starting from a 4-cell scheme with
            // 9- and 16-cell schemes available, the loop stops at 9.
            var currentScheme = Scheme;

            // The current layout already fits, so the grid is left untouched and no scheme is
            // applied.
            if (currentScheme.CellListLength >= requiredCellsCount)
                return;

            //найдем схему подходящую для указанного числа ячеек
            while (currentScheme.CellListLength < requiredCellsCount)
            {
                var nextScheme = GetNextShemeInternal(currentScheme);
                // With no larger scheme the loop stops, and the largest scheme found is applied
                // even though it may still be too small.
                if (nextScheme == null || currentScheme.Equals(nextScheme))
                {
                    break;//если нет больше подходящих по числу ячеек схем, прекращаем поиск
                }

                currentScheme = nextScheme;
            }

            //Применим найденную схему понимая что в нее поместится нужное кол-во ячеек
            var grid = SetNextSystemScheme(currentScheme);

            // SetNextSystemScheme reads Grid.Guid, so Grid must already be set before the layout
            // has to grow.
            ApplyGrid(grid);
        }

        /// <summary>
        /// Проверяет доступность добавления ячейки на текущую раскладку.
        /// Возвращает признак того что нужно менять.
        /// </summary>
        /// <param name="isCheckFullCells">Необходимость проверки на заполненность ячеек </param>
        /// <param name="position">Позиция для добавления</param>
        /// <returns>True - нужно сменить раскладку. False - размещение невозможно</returns>
        public virtual bool CheckChangeNextSheme(bool isCheckFullCells = true, int position = -1)
        {
            var currentScheme = Scheme;
            var nextGridScheme = GetNextSheme();

            // A position past the current layout with no larger scheme cannot be placed; the user
            // is warned and the call throws.
            if (position >= currentScheme.CellListLength && nextGridScheme == null)
            {
                MessageBoxTask.RunTask(Resources.SurveillanceViewModel_ClearCellForAdd, Resources.MessageBox_CaptionWarning);
                throw new BusinessLogicException(Resources.SurveillanceViewModel_ClearCellForAdd);
            }

            bool needToChangeNextSheme = false;


            if (isCheckFullCells)//если нужно чтобы все ячейки были заняты чтобы сменить раскладку
            {
                // In this mode the layout changes only once there are more cells than the scheme
                // holds.
                needToChangeNextSheme = CellVms.Count() > currentScheme.CellListLength;
            }
            else
            {
                if (CellVms.Any())
                {
                    // Cells at or after position that carry a real channel.
                    var cells = CellVms.Where(cell => cell.Position >= position && cell.Channel.Guid != Guid.Empty);
                    if (cells.Any())//если в цикле для заполнения будут пустые ячейки
                    {
                        needToChangeNextSheme = CellVms.Min(cell => cell.Position) + 1 > currentScheme.CellListLength;
                    }
                    else
                    {
                        needToChangeNextSheme = position > currentScheme.CellListLength - 1;
                    }
                }
            }

            
            if (!needToChangeNextSheme)//если смена раскладки не нужна
            {
                return false;
            }

            if (nextGridScheme != null)
            {
                // Only Grid and the cached scheme change here; the view is not re-schemed, and
                // true tells the caller to apply the new layout.
                SetNextSystemScheme(nextGridScheme);
                return true;//нужно сменить раскладку
            }

            // A change is needed but there is no larger scheme.
            throw new BusinessLogicException(Resources.SurveillanceViewModel_ClearCellForAdd);
        }

        /// <summary>
        /// Возвращает следующую выше по кол-ву ячеек схему
        /// </summary>
        public clGridScheme GetNextSheme()
        {
            return GetNextShemeInternal(Scheme);
        }

        /// <summary>
        /// Возвращает позицию первой свободной ячейки
        /// </summary>
        public virtual int GetFirstFreePosition(int position = -1)
        {
            if (CellVms.Count == 0 && position >= 0)//если ячеек нет и позиция существует
            {
                return position >= 0 ? position : 0;
            }

            // The requested position is not taken by any cell, so it is used as is.
            if (position >= 0 && CellVms.All(cellVm => cellVm.SurvCell.GridPosition != position))//если ячейка с такой позицией свободна
            {
                return position;
            }

            //найдем позиции занятых ячеек после position
            var occupiedPositions = CellVms.Select(cell => cell.SurvCell.GridPosition).Where(pos => pos > position).ToList();

            //если свободная позиция не найдена - вернем позицию следующую за position
            var freePositions = Enumerable.Range(position + 1, Scheme.CellListLength - (position + 1)).ToList();
            // Fallback when nothing is free: one past the last position of the layout. Example:
            // position 1 in a 4-cell scheme gives candidates 2 and 3 and a fallback of 4, which
            // lies outside the layout.
            var nextPosition = freePositions.Count > 0 ? freePositions.Max() + 1 : position + 1;

            //Исключим из возможных, все что меньше position и занятые ячейки
            freePositions = freePositions.Except(occupiedPositions).Except(new List<int> { position }).ToList();

            // The lowest free position after position, or the fallback.
            return freePositions.Count > 0 ? freePositions.Min() : nextPosition;
        }

        /// <summary>
        /// Развертывает ячейку наблюдения на панели
        /// </summary>
        public void Expand(ISurveillanceCellController cellVm, bool isExpand)
        {
            _view.Expand(cellVm, isExpand);
        }
        #endregion

        #region

        event EventHandler _onChangedGrid;

        /// <summary>
        /// Обработчик события - Произошло изменение раскладки на панели
        /// </summary>
        public event EventHandler OnChangedGrid
        {
            // The handler list is only reachable through these accessors; subclasses raise it with
            // RaiseOnChangedGrid.
            add
            {
                _onChangedGrid += value;
            }
            remove
            {
                _onChangedGrid -= value;
            }
        }

        #endregion

        #region Реализация IMenuCommands

        public virtual List<ICommand> GetCommands()
        {
            var commandList = new CommandList(this)
                                  {
                                      {SurveillanceCommands.CloseAll, false}
                                  };
            return commandList;
        }

        public virtual bool CanExecute(ICommand command)
        {
            // Close all needs edit rights and at least one cell.
            var canEdit = UserSecurityOperationsHelper.IsSurveillanceEditAvailable;

            // Особая обработка для некоторых комманд
            if (command.Id == SurveillanceCommands.CloseAll)
                return canEdit && (CellVms != null && CellVms.Count > 0);

            bool canExecute;
            // Commands the dispatcher does not handle are allowed by default.
            if (!_dispatcher.TryCanExecute(command, out canExecute))
                return true;

            return canExecute;
        }

        public virtual bool BeforeExecute(ICommand command)
        {
            // A command that cannot run never reaches the before-execute step.
            if (!CanExecute(command))
                return false;

            bool beforeExecute;
            if (!_dispatcher.TryBeforeExecute(command, out beforeExecute))
                return true;

            return beforeExecute;
        }

        public virtual void Execute(ICommand command)
        {
            var id = command.Id;
            if (id == SurveillanceCommands.CloseAll)
            {
                RemoveAll();
            }
        }

        void ICommandHandler.Update(ICommand command)
        {
        }
        #endregion

        /// <summary>
        /// Получить следующую раскладку относительно scheme, для увеличения кол-ва ячеек
        /// </summary>
        /// <param name="scheme">Текущая раскладка</param>
        /// <returns>Следующая раскладка или null</returns>
        private clGridScheme GetNextShemeInternal(clGridScheme scheme)
        {
            // Returns the smallest scheme with strictly more cells; schemes of equal size are
            // skipped, and null comes back when the current scheme is the largest.
            var schemes = clGridScheme.GetSchemes()
                                        .OrderBy(gridScheme => gridScheme.CellListLength);

            return schemes.FirstOrDefault(s => s.CellListLength > scheme.CellListLength);
        }

        /// <summary>
        /// Установить следующую раскладку
        /// </summary>
        /// <param name="nextScheme">Новая раскладка</param>
        private clSurvGrid SetNextSystemScheme(clGridScheme nextScheme)
        {
            // The grid's Guid survives the scheme change, and the new grid is marked as created
            // and unedited.
            var guid = Grid.Guid;
            Grid = nextScheme.ParseScheme();
            Grid.Guid = guid;
            Grid.SetCreated();
            Grid.ResetEdited();

            _gridScheme = Grid.Scheme;

            return Grid;
        }

        private clGridScheme _gridScheme;

        protected void RaiseOnChangedGrid()
        {
            if (_onChangedGrid != null)
                _onChangedGrid(this, EventArgs.Empty);
        }
    }
}
