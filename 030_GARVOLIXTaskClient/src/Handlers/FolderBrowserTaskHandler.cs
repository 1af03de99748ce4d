/*
 * Lets the user pick a folder through a modal Windows Forms folder dialog and stores the outcome
 * on the task as a result form. Choosing OK yields Ok with the selected path, and any other dialog
 * result yields Cancel with no path set.
 */
using System.Windows.Forms;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.TaskClient.Handlers
{
    public class FolderBrowserTaskHandler : TaskHandlerBase<FolderBrowserTask>
    {
        #region Methods

        public override void Execute(FolderBrowserTask task)
        {
            var fbd = new FolderBrowserDialog();
            var result = fbd.ShowDialog();
            // ShowDialog blocks until the dialog closes, so SelectedPath is read only after the
            // user confirms. Cancel, closing the window and any other non-OK result all map to the
            // Cancel form.
            task.Result = result == DialogResult.OK
                              ? new BpResultData<FolderBrowserResultForm>(
                                  new FolderBrowserResultForm
                                  {
                                      DialogResultForm = DialogResultForm.Ok,
                                      SelectedPath = fbd.SelectedPath
                                  })
                              : new BpResultData<FolderBrowserResultForm>(
                                  new FolderBrowserResultForm
                                  {
                                      DialogResultForm = DialogResultForm.Cancel
                                  });
        }

        #endregion Methods
    }
}
