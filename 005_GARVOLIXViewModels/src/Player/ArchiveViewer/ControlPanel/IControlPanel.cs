/*
 * Declares the control panel on top of the player commands: grid schemes with a selection and its
 * change event, a synch toggle with its own event, speed, frame interval, and setting the work
 * interval.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel
{
    public interface IControlPanel : IControlPlayerCommands
    {
        ObservableCollection<clGridScheme> GridSchemeCollection { get; set; }
        clGridScheme SelectedGridScheme { get; set; }
        event EventHandler OnSelectedGridSchemeChanged;
        
        bool SynchEnabled { get; set; }
        event EventHandler OnSynchEnabledChanged;
        
        double Speed { get; set; }
        
        int FrameIntervalValue { get; set; }

        void SetWorkInterval( ITimeInterval workInterval);
    }
}
