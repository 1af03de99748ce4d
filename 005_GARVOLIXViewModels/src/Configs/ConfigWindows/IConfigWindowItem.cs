/*
 * One window item: a number, a name, a list of clSurvGrid entries and the selected one.
 */
using GARVOLIX.Client.SurvGrid;
using System.Collections.ObjectModel;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigWindowItem
    {
        int Number { get; set; }
        ObservableCollection<clSurvGrid> SurvGridList { get; }
        string Name { get; set; }
        clSurvGrid SelectedSurvGrid { get; set; }
    }
}
