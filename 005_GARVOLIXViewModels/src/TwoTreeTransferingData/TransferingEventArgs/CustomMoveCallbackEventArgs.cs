/*
 * Event data for moving nodes between two tree view models: source, destination, direction and
 * whether to move all nodes. The constructor fixes these values, and MoveAll defaults to false.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl;
namespace GARVOLIX.ViewModels.TwoTreeTransferingData.TransferingEventArgs {
    public class CustomMoveCallbackEventArgs:EventArgs {
       public ITreeViewControlVm Source { get; private set; } 

       public ITreeViewControlVm  Destination { get; private set; }

       public bool  IsLeftToRight{ get; private set; }

       public bool  MoveAll { get; private set; } 

        public CustomMoveCallbackEventArgs(ITreeViewControlVm source, ITreeViewControlVm destination, bool isLeftToRight, bool moveAll=false)
        {
            Source = source;
            Destination = destination;
            IsLeftToRight = isLeftToRight;
            MoveAll = moveAll;
        }
    }
}
