/*
 * Creates a new Windows Forms form and returns its native window handle as the task result,
 * without ever showing the form.
 */
namespace GARVOLIX.TaskClient.Handlers
{
	using System;
	using System.Windows.Forms;
	using GARVOLIX.MarshalObjects.Tasks;
	using GARVOLIX.TaskClient.Tasks;

	public class FormHandleTaskHandler : TaskHandlerBase<FormHandleTask>
	{
		#region Methods

		public override void Execute(FormHandleTask task)
		{
			var form = new Form();
			task.Result = new BpResultData<IntPtr>(form.Handle);
		}

		#endregion Methods
	}
}
