using System;
using System.Linq;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Dialogs;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Панель окна онлайн-наблюдения: раскладка ячеек, её сохранение под именем и удаление.
    /// </summary>
    public class SurveillanceOnlinePanelController : BaseSurveillanceLayoutPanelController, ISurveillanceOnlinePanelController
    {
        private readonly ISaveSurveillanceWindowVm _saveWindowVm = new GARVOLIX.ViewModels.Surveillance.SaveSurveillanceWindowVm();
        private readonly ISaveAsDuplicateNameDialogVm _saveAsDuplicateNameDialogVm = new GARVOLIX.ViewModels.Surveillance.Dialogs.SaveAsDuplicateNameDialogVm();

        public ISavedGridsListBoxVm SavedGridsListBoxVm { get; set; }

        public ISaveSurveillanceWindowVm SaveSurveillanceWindowVm
        {
            get { return _saveWindowVm; }
        }

        public ISaveAsDuplicateNameDialogVm SaveAsDuplicateNameDialogVm
        {
            get { return _saveAsDuplicateNameDialogVm; }
        }

        /// <summary>
        /// Asks for a name and saves the layout on show under it. A name another saved layout has
        /// already asks whether to overwrite that layout (back returns to the name). A system layout
        /// is saved as a new layout of its own.
        /// </summary>
        public void Save()
        {
            var view = _view as ISurveillanceOnlinePanelView;
            if (view == null || Grid == null)
                return;

            HandleGridChanges();
            SaveSurveillanceWindowVm.Name = Grid.IsSystemGrid || string.IsNullOrWhiteSpace(Grid.Name)
                ? Resources.SaveSurveillanceWindowVm_NewName
                : Grid.Name;

            while (true)
            {
                // The dialog's model is kept between showings, and a dialog closed by its frame
                // sets no result: it counts as cancelled.
                SaveSurveillanceWindowVm.DialogResult = DialogResultForm.Cancel;
                if (view.SaveShowDialog() != DialogResultForm.Ok)
                    return;

                var name = SaveSurveillanceWindowVm.Name;
                var sameName = SavedGridsListBoxVm == null
                    ? null
                    : SavedGridsListBoxVm.SurvGrids.FirstOrDefault(grid => grid.Name == name && grid.Guid != Grid.Guid);
                if (sameName != null)
                {
                    var answer = view.SaveDuplicateShowDialog();
                    if (answer == null)
                        continue;
                    if (answer.Value != DialogResultForm.Ok)
                        return;

                    // The layout takes the place of the one with the same name.
                    SavedGridsListBoxVm.SurvGrids.Remove(sameName);
                    Grid.Guid = sameName.Guid;
                    Grid.ResetCreated();
                    Grid.SetEdited();
                }
                else if (Grid.IsSystemGrid)
                {
                    Grid.Guid = Guid.NewGuid();
                    Grid.SetCreated();
                }

                Grid.Name = name;
                Grid.IsSystemGrid = false;
                Grid.Save();

                if (SavedGridsListBoxVm != null)
                {
                    if (!SavedGridsListBoxVm.SurvGrids.Contains(Grid))
                        SavedGridsListBoxVm.SurvGrids.Add(Grid);
                    SavedGridsListBoxVm.SelectedSurvGrid = Grid;
                }
                RaiseOnChangedGrid();
                return;
            }
        }

        /// <summary>
        /// Deletes the layout on show from the saved layouts (through the list, which asks nothing
        /// further and refuses system layouts).
        /// </summary>
        public void Remove()
        {
            if (SavedGridsListBoxVm == null || Grid == null)
                return;

            var saved = SavedGridsListBoxVm.SurvGrids.FirstOrDefault(grid => grid.Guid == Grid.Guid);
            if (saved == null)
                return;
            SavedGridsListBoxVm.SelectedSurvGrid = saved;
            SavedGridsListBoxVm.RemoveSurveillance();
        }

        /// <summary>
        /// Takes the cells now on the panel (after a drag and drop) into the layout; the layout is
        /// marked edited and the window told, unless nothing changed or the layout is being built.
        /// </summary>
        public void HandleGridChanges()
        {
            if (Grid == null || IsInitialization)
                return;

            var cells = CellVms.Select(cell => cell.SurvCell).ToList();
            if (Grid.IsCellsEquals(cells))
                return;

            Grid.CellCollection = cells;
            Grid.SetEdited();
            RaiseOnChangedGrid();
        }
    }
}
