/*
 * Shows a WPF message box for a task and reports Ok or Cancel on the task's Result. The owner
 * window is passed when it is set, and IsDialog switches between an OK/Cancel question box and a
 * plain box.
 */
namespace GARVOLIX.TaskClient.Handlers
{
	using System.Windows;
	using GARVOLIX.MarshalObjects.Tasks;
	using GARVOLIX.TaskClient.Tasks;
	using MessageBox = System.Windows.MessageBox;

	public class MessageBoxTaskHandler : TaskHandlerBase<MessageBoxTask>
	{
		#region Methods

		public override void Execute(MessageBoxTask task)
		{
			MessageBoxResult result;
			if (task.OwnerWindow != null)
			{
				result = task.IsDialog
				                ? MessageBox.Show(task.OwnerWindow, task.Message, task.Caption,
				                                  MessageBoxButton.OKCancel, MessageBoxImage.Question)
				                : MessageBox.Show(task.OwnerWindow, task.Message, task.Caption);
				
			}
			else
			{
				result = task.IsDialog
				                ? MessageBox.Show(task.Message, task.Caption,
				                                  MessageBoxButton.OKCancel, MessageBoxImage.Question)
				                : MessageBox.Show(task.Message, task.Caption);
			}
			// Only an OK press maps to Ok. Cancel and any other result, such as closing the
			// OK/Cancel question box, become Cancel.
			task.Result = result == MessageBoxResult.OK
			              	? new BpResultData<DialogResultForm>(DialogResultForm.Ok)
			              	: new BpResultData<DialogResultForm>(DialogResultForm.Cancel);
		}

		#endregion Methods
	}
}
