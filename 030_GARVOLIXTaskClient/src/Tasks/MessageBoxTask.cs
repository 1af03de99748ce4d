/*
 * Shows a message through a BizTask that carries the caption, text, dialog flag and owner window.
 * RunTask returns the DialogResultForm that the task produces.
 */
using System.Windows;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskClient.Tasks
{
    public class MessageBoxTask : BizTask
    {
        public const string ID = "MessageBoxTask";

        public readonly string Caption;
        public readonly string Message;
        public readonly bool IsDialog;
        public readonly Window OwnerWindow;

        public new BpResultData<DialogResultForm> ResultEx
        {
            get { return Result as BpResultData<DialogResultForm>; }
        }

        public MessageBoxTask(string caption, string message, bool isDialog, Window owner) : base(ID)
        {
            Caption = caption;
            Message = message;
            IsDialog = isDialog;
            TrackMode = BpTrackMode.None;
            OwnerWindow = owner;
        }

        public static DialogResultForm RunTask(string message, string caption, bool isDialog = false, Window owner = null)
        {
            // A null or empty caption is replaced by the resource caption. This is how the
            // caption-less overload gets its title.
            if (string.IsNullOrEmpty(caption))
            {
                caption = TaskResources.MessageBoxTask_Caption;
            }

            // The constructor takes the caption before the message, the reverse of RunTask's
            // parameter order.
            var task = new MessageBoxTask(caption, message, isDialog, owner);
            return task.Run<MessageBoxTask>().ResultEx.ResultObject;
        }

        /// <summary>
        /// A call with two strings binds to the other overload, where the second string is the
        /// caption. A bool as the second argument binds here.
        /// </summary>
        public static DialogResultForm RunTask(string message, bool isDialog = false, Window owner = null)
        {
            return RunTask(message, null, isDialog, owner);
        }
    }
}
