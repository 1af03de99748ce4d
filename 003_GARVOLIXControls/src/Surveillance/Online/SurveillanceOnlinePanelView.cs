/*
 * Online surveillance layout panel view that moves cell views and their controllers between panels
 * during drag and drop. ControlReplace swaps two cells: it first exchanges their controllers
 * through CellReplace, then re-parents the controls together with their drag-drop and event
 * subscriptions, spans and positions. ReplaceEmptyPanel moves a cell into another panel's empty
 * slot and leaves an empty panel behind. Both end with HandleGridChanges on both panels. The view
 * also records the applied scheme in the saved grids list, mirrors user selection into the device
 * tree and shows the save dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Controls.Surveillance.Base;
using GARVOLIX.Controls.Surveillance.Controls;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client;
using GARVOLIX.ViewModels.Surveillance.Dialogs;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Controls.Dialogs;

namespace GARVOLIX.Controls.Surveillance.Online
{
    public class SurveillanceOnlinePanelView : BaseSurveillanceLayoutPanelView<ISurveillanceOnlineVm, ISurveillanceOnlinePanelController>, ISurveillanceOnlinePanelView, ISurveillanceLayoutPanelView
   {
       #region Constructor
        public SurveillanceOnlinePanelView(ISurveillanceOnlineVm surveillanceVm)
            : base(surveillanceVm)
        {
            // Hands the view model's saved grids list to the controller, so both work on the same
            // list.
            Controller.SavedGridsListBoxVm = surveillanceVm.SavedGridsListBoxVm;
        }
       #endregion
        public override void ApplyScheme(clGridScheme scheme)
        {
            base.ApplyScheme(scheme);
            // Marks the applied scheme as the chosen entry in the saved grids list.
            _surveillanceVm.SavedGridsListBoxVm.ChoicedScheme = scheme;
        }

       #region Others

        public override void ControlReplace(Control sourceControl, Control destControl)
        {
            var sourceControlParent = sourceControl.Parent;
            var destControlParent = destControl.Parent;
            var sourcePanel = sourceControlParent as SurveillanceOnlinePanelView;
            // Both controls must sit directly in online panel views; otherwise nothing changes,
            // not even the selection.
            if (sourcePanel == null) return;
            var destPanel = destControlParent as SurveillanceOnlinePanelView;
            if (destPanel == null) return;

            // Spans and cell positions are captured first because each control is then re-added to
            // the other panel in the other's old slot.
            var sourceColumnSpan = GetColumnSpan(sourceControl);
            var sourceRowSpan = GetRowSpan(sourceControl);
            var destColumnSpan = GetColumnSpan(destControl);
            var destRowSpan = GetRowSpan(destControl);
            var sourceCell = sourcePanel.GetCellPosition(sourceControl);
            var destCell = destPanel.GetCellPosition(destControl);
            var newDestCell = destControl as ISurveillanceCellView;
            if (newDestCell != null)
            {
                // CellReplace finds the panels through each control's Parent, so it has to run
                // before either control is removed.
                CellReplace(sourceControl, destControl);
                destControlParent.Controls.Remove(destControl);
                sourceControlParent.Controls.Remove(sourceControl);

                // Subscriptions move with the control: each is unsubscribed from the panel it
                // leaves and subscribed to the panel it joins. Source and destination panels may
                // be the same object.
                destPanel._layoutPanelDragDrop.UnSubscribe(destControl);
                destPanel.UnSubscribeEvents(destControl);

                sourcePanel._layoutPanelDragDrop.UnSubscribe(sourceControl);
                sourcePanel.UnSubscribeEvents(sourceControl);

                sourcePanel._layoutPanelDragDrop.Subscribe(destControl);
                sourcePanel.SubscribeEvents(destControl);
                sourcePanel.SetCellPosition(destControl, sourceCell);
                sourcePanel.SetColumnSpan(destControl, sourceColumnSpan);
                sourcePanel.SetRowSpan(destControl, sourceRowSpan);
                destControl.Height = 0;
                destControl.Width = 0;
                sourceControlParent.Controls.Add(destControl);

                var newSourceCell = sourceControl as ISurveillanceCellView;
                if (newSourceCell != null)
                {
                    // Swaps the Position numbers of the two views so each takes the other's slot
                    // number; this is skipped when the source is not a cell view.
                    var tmp = newDestCell.Position;
                    newDestCell.Position = newSourceCell.Position;
                    newSourceCell.Position = tmp;
                }

                sourcePanel.SetSelectedCell(newDestCell);

                destPanel._layoutPanelDragDrop.Subscribe(sourceControl);
                destPanel.SubscribeEvents(sourceControl);
                destPanel.SetCellPosition(sourceControl, destCell);
                destPanel.SetColumnSpan(sourceControl, destColumnSpan);
                destPanel.SetRowSpan(sourceControl, destRowSpan);
                sourceControl.Height = 0;
                sourceControl.Width = 0;
                destControlParent.Controls.Add(sourceControl);
            }

            // This also runs when the destination is not a cell view; then no control moves, and
            // only selection and grid change handling take place.
            destPanel.SetSelectedCell(sourceControl as ISurveillanceCellView);
            sourcePanel.Controller.HandleGridChanges();
            destPanel.Controller.HandleGridChanges();
        }

       #endregion

        /// <summary>
        /// Moves the source cell from this panel into the empty slot held by destControl, and
        /// leaves an empty panel where the source was.
        /// </summary>
        public override void ReplaceEmptyPanel(Control sourceControl, Control destControl, int posit)
        {
            var destControlParent = destControl.Parent;
            var destControlParentAsPanel = destControlParent as TableLayoutPanel;
            var destPanel = destControlParent as SurveillanceOnlinePanelView;
            if (destPanel == null) return;

            int destColumnSpan = GetColumnSpan(destControl);
            int destRowSpan = GetRowSpan(destControl);

            // The source controller is found by the scheme position of its own slot, and the
            // destination slot's scheme position becomes its new Position.
            var destCell = destPanel.GetPositionFromControl(destControl);
            int offset = destPanel.GetSchemePositionFromCell(destCell);

            var srcCell = GetCellPosition(sourceControl);
            var srcPosit = GetSchemePositionFromCell(srcCell);
            var sourceViewModel = Controller.CellVms.FirstOrDefault(cellView => cellView.Position == srcPosit);
            if (sourceViewModel == null) return;
            // An expanded cell has Expand called before it moves, the same handling CellReplace
            // gives both cells.
            if (sourceViewModel.IsExpand)
            {
                sourceViewModel.Expand();
            }
            var destEmptyPanel = destControl as EmptyPanel;
            if (destEmptyPanel != null)
            {
                // The empty panel takes the source's old position and the source takes the
                // destination's, so the two swap numbers.
                destEmptyPanel.Position = sourceViewModel.Position;
                sourceViewModel.Position = offset;
            }

            UnsubscribeFromEmptyPanel(destControl);
            destControlParentAsPanel.Controls.Remove(destControl);
            // Points the controller at the destination grid's Guid and panel controller so that it
            // belongs to the new grid.
            sourceViewModel.SurvCell.GridGuid = destPanel.Controller.Grid.Guid;
            var sourceViewModelCasted = sourceViewModel as SurveillanceOnlineCellController;
            if (sourceViewModelCasted == null) return;
            sourceViewModelCasted.PanelController = destPanel.Controller;
            _layoutPanelDragDrop.UnSubscribe(sourceControl);
            UnSubscribeEvents(sourceControl);
            // An empty panel takes the source control's place in this panel, and the controller
            // moves from this panel's CellVms to the destination's.
            ReplaceCellWithEmptyPanel(sourceControl, false);
            Controller.CellVms.Remove(sourceViewModel);
            destPanel.Controller.CellVms.Add(sourceViewModel);
            destPanel._layoutPanelDragDrop.Subscribe(sourceControl);
            destPanel.SubscribeEvents(sourceControl);
            destPanel.SetSelectedCell(sourceControl as ISurveillanceCellView);
            destControlParentAsPanel.SetCellPosition(sourceControl, destCell);
            destControlParentAsPanel.SetColumnSpan(sourceControl, destColumnSpan);
            destControlParentAsPanel.SetRowSpan(sourceControl, destRowSpan);
            sourceControl.Height = 0;
            sourceControl.Width = 0;
            destControlParent.Controls.Add(sourceControl);

            Controller.HandleGridChanges();
            destPanel.Controller.HandleGridChanges();
        }
        /// <summary>
        /// Swaps two cell controllers between the panels that own the controls, matching each one
        /// in its panel's CellVms by the view's Position. Each controller is removed from its list
        /// and gets the other grid's Guid. When it is the online cell controller type it also gets
        /// the other panel controller. It is then added to the other list. A failed lookup returns
        /// before any list changes, though an expanded source has already had Expand called.
        /// </summary>
        public void CellReplace(Control sourceControl, Control destControl)
        {
            if (sourceControl == null || destControl == null) return;
            var sourceControlParent = sourceControl.Parent as BaseSurveillanceLayoutPanelView<ISurveillanceOnlineVm,ISurveillanceOnlinePanelController>;
            if (sourceControlParent == null) return;
            var destControlParent = destControl.Parent as BaseSurveillanceLayoutPanelView<ISurveillanceOnlineVm, ISurveillanceOnlinePanelController>;
            if (destControlParent == null) return;


            var tmpCellSouce = sourceControlParent.Controller.CellVms.FirstOrDefault(cellView =>
                {
                    var sourceCellView = sourceControl as ISurveillanceCellView;
                    return sourceCellView != null && cellView.Position == sourceCellView.Position;
                });
            if (tmpCellSouce == null) return;
            if (tmpCellSouce.IsExpand) tmpCellSouce.Expand();
            var tmpCellDest = destControlParent.Controller.CellVms.FirstOrDefault(cellView =>
                {
                    var destCellView = destControl as ISurveillanceCellView;
                    return destCellView != null && cellView.Position == destCellView.Position;
                });
            if (tmpCellDest == null) return;
            if (tmpCellDest.IsExpand) tmpCellDest.Expand();
            sourceControlParent.Controller.CellVms.Remove(tmpCellSouce);
            destControlParent.Controller.CellVms.Remove(tmpCellDest);
            tmpCellDest.SurvCell.GridGuid = sourceControlParent.Controller.Grid.Guid;
            var tmpCellDestAsOnline = tmpCellDest as BaseSurveillanceCellController<ISurveillanceOnlinePanelController, ISurveillanceOnlineCellView>;
            if(tmpCellDestAsOnline != null)
            {
                tmpCellDestAsOnline.PanelController = sourceControlParent.Controller;
            }
            tmpCellSouce.SurvCell.GridGuid = destControlParent.Controller.Grid.Guid;
            var tmpCellSouceAsOnline = tmpCellSouce as BaseSurveillanceCellController<ISurveillanceOnlinePanelController, ISurveillanceOnlineCellView>;
            if (tmpCellSouceAsOnline != null)
            {
                tmpCellSouceAsOnline.PanelController = destControlParent.Controller;
            }
            destControlParent.Controller.CellVms.Add(tmpCellSouce);
            sourceControlParent.Controller.CellVms.Add(tmpCellDest);
        }

        #region Setters

        /// <summary>
        /// Only selections made by the user reach the device tree, as a channel node built from the
        /// selected cell's channel with its server and coupled device. Other selection calls, such
        /// as those after a drag-drop move, leave the tree alone.
        /// </summary>
        protected override void SetSelectedCell(ISurveillanceCellView selectedCellView, bool selectedByUser = false)
        {
            base.SetSelectedCell(selectedCellView, selectedByUser);
            if (selectedByUser)
            {
                if (selectedCellView != null)
                {
                    clChannel cChannel = selectedCellView.Controller.Channel;
                    var channeldata = new ChannelNodeData(cChannel.Server, cChannel.CoupledDevice,cChannel ,true );
                    _surveillanceVm.DeviceTree.SetSelectedNode(channeldata);
                }
            }
        }

        #endregion

        #region ShowDialogs

        /// <summary>
        /// Opens the save window modally over the owner Window and returns the result its view
        /// model holds once the window closes.
        /// </summary>
        public DialogResultForm SaveShowDialog()
        {
            ISaveSurveillanceWindowVm saveSurveillanceWindowVm = Controller.SaveSurveillanceWindowVm;
            var saveSurveillanceWindow = new SaveSurveillanceWindow
            {
                DataContext = saveSurveillanceWindowVm,
                Owner = Window
            };
            saveSurveillanceWindow.ShowDialog();
            return saveSurveillanceWindowVm.DialogResult;
        }

        /// <summary>
        /// Returns null when the user pressed back in the duplicate-name dialog; otherwise a true
        /// DialogResult maps to Ok and false maps to Cancel.
        /// </summary>
        public DialogResultForm? SaveDuplicateShowDialog()
        {
            var dialog = new SaveAsDuplicateNameDialogView
            {
                DataContext = Controller.SaveAsDuplicateNameDialogVm,
                Owner = Window
            };

            dialog.ShowDialog();
            if (dialog.IsBackButtonPressed) return null;
            return dialog.DialogResult.Value ? DialogResultForm.Ok : DialogResultForm.Cancel;
        }

        #endregion
    }
}
