/*
 * Builds the alarm version of a surveillance layout panel: drag-and-drop is turned off on the
 * panel and on every control nested in it when it is built, and video cells are moved between
 * slots by controllers. To move a cell, the code finds the controller whose Position matches the
 * source view and has SurveillancePanelTypeHelper build and add a new controller for the
 * destination, whose video is then started. The old controller then gets the source position back,
 * the source slot becomes an empty panel, and the new controller ends on its target position.
 * Removing a cell also marks its alarm event as shown on the alarm window view model.
 */
using DevExpress.Xpf.Core;
using GARVOLIX.Controls.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using System.Linq;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.Alarm
{
    public class SurveillanceAlarmPanelView : BaseSurveillanceLayoutPanelView<ISurveillanceAlarmVm, ISurveillanceAlarmPanelController>, ISurveillanceAlarmPanelView
    {
        public SurveillanceAlarmPanelView(ISurveillanceAlarmVm surveillanceVm) 
            : base(surveillanceVm)
        {
            AllowDrop = false;
            // Setting AllowDrop on the panel does not reach its children, so the recursion walks
            // the whole control tree as it exists now; controls added later are not covered here.
            UnAllowDrop(this.Controls);
        }

        private void UnAllowDrop(Control.ControlCollection controls)
        {
            if (null == controls)
                return;

            foreach (Control c in controls)
            {
                c.AllowDrop = false;
                UnAllowDrop(c.Controls);
            }
        }
        /// <summary>
        /// Forwards to AddCellInternal with a fixed false second argument; only the selection flag
        /// comes from the caller.
        /// </summary>
        public override void AddCell(ISurveillanceCellController cellVm, bool isSelected = true)
        {
            AddCellInternal(cellVm, false, isSelected);
        }
        public override void ControlReplace(Control sourceControl, Control destControl)
        {
            // The source position is read before anything changes, because it is written back onto
            // the old controller further down.
            var sourceCellPosit = (sourceControl as ISurveillanceCellView).Position;
            ISurveillanceCellController waitedCellVm= Controller.CellVms.FirstOrDefault(cellView => cellView.Position == (sourceControl as ISurveillanceCellView).Position);
            ISurveillanceCellController targetCellVm = SurveillancePanelTypeHelper.CreateCell(waitedCellVm, destControl, sourceControl);
            var destPosition = (destControl as ISurveillanceCellView).Position;
            targetCellVm.Position = destPosition;
            SurveillancePanelTypeHelper.AddCell(targetCellVm, destControl, true);
            targetCellVm.StartVideo();

            
            // The old controller gets its source position back before the source slot becomes an
            // empty panel. The new controller is then set to the destination again, so that is the
            // position it ends with.
            waitedCellVm.Position = sourceCellPosit;
            ReplaceCellWithEmptyPanel(sourceControl, true);
            targetCellVm.Position = destPosition;
        }

        /// <summary>
        /// Works like ControlReplace, except that the new cell's position comes from posit instead
        /// of the destination view and AddCell is passed false instead of true.
        /// </summary>
        public override void ReplaceEmptyPanel(Control sourceControl, Control destControl,int posit)
        {
            var sourcePosition = (sourceControl as ISurveillanceCellView).Position;
            var targetCellVm = Controller.CellVms.FirstOrDefault(cellView => cellView.Position == sourcePosition);
            var sourceCellVm = SurveillancePanelTypeHelper.CreateCell(targetCellVm,destControl,sourceControl);
            sourceCellVm.Position = posit;
            SurveillancePanelTypeHelper.AddCell(sourceCellVm, destControl, false);
            sourceCellVm.StartVideo();

            targetCellVm.Position = sourcePosition;
            ReplaceCellWithEmptyPanel(sourceControl,true);
            sourceCellVm.Position = posit;
        }
         public void RemoveCell(ISurveillanceCellController cellVm)
         {
             base.RemoveCell(cellVm);
             // The cast gives null for a controller that is not an
             // ISurveillanceAlarmCellController, and that null is what SetShownEvent then
             // receives.
             _surveillanceVm.AlarmWindowVm.SetShownEvent(cellVm as ISurveillanceAlarmCellController, true);
         }
    }
}
