/*
 * Declares the editing of workplace client configurations: the collection with single and multiple
 * selection, add and remove commands, a changed flag, error and focus flags, and save support with
 * its events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using System.Collections;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IConfigWorkplaceVm
    {
        ObservableCollection<clConfigClient> Workplaces { get; }
        IList SelectedWorkplaces { get; set; }
        clConfigClient SelectedWorkplace { get; set; }
        
        /// <summary>
        /// Признак, был ли список рабочих мест изменен
        /// </summary>
        bool IsWorkplacesChanged { get; set; }

        DelegateCommand AddWorkplaceCommand { get; }
        DelegateCommand RemoveWorkplaceCommand { get;  }

        void Initialization();
        bool CanSaveWorkplaces();
        /// <summary>
        /// configSystem defaults to null, so callers may leave it out.
        /// </summary>
        void SaveWorkplaces( clConfigSystem configSystem = null);

        event EventHandler WorkPlaceListChanged;
        event EventHandler SaveJobs;

        bool CheckForErrors { get; set; }
        bool IsFocusLost { get; set; }
    }
}
