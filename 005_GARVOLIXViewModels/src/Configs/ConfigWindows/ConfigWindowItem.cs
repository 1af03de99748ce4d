using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    /// <summary>
    /// One monitor row of the window layout editor: its number, a name made from the number, and
    /// the grid chosen for it.
    /// </summary>
    public class ConfigWindowItem : ViewModelBase, IConfigWindowItem
    {
        private int _number;
        private string _name;
        private clSurvGrid _selectedSurvGrid;
        private readonly ObservableCollection<clSurvGrid> _survGridList;

        /// <summary>
        /// The row starts on the grid with the given guid; when no grid has it (a new row), on the
        /// first grid of the list, the per-monitor default.
        /// </summary>
        public ConfigWindowItem(int number, IEnumerable<clSurvGrid> survGrids, Guid survGridGuid)
        {
            _survGridList = new ObservableCollection<clSurvGrid>(survGrids);
            Number = number;
            SelectedSurvGrid = _survGridList.FirstOrDefault(g => g.Guid == survGridGuid) ?? _survGridList.FirstOrDefault();
        }

        /// <summary>
        /// Renumbering a row renames it too.
        /// </summary>
        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaisePropertyChanged("Number");
                Name = string.Format(Resources.ConfigWindowItem_MonitorName, value);
            }
        }

        public ObservableCollection<clSurvGrid> SurvGridList
        {
            get { return _survGridList; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public clSurvGrid SelectedSurvGrid
        {
            get { return _selectedSurvGrid; }
            set
            {
                _selectedSurvGrid = value;
                RaisePropertyChanged("SelectedSurvGrid");
            }
        }
    }
}
