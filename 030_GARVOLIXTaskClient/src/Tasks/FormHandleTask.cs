/*
 * Runs a BizTask whose result is a window handle, and RunTask returns that IntPtr directly.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskClient.Tasks
{
    public class FormHandleTask : BizTask
    {
        public const string ID = "FormHandleTask";

        public new BpResultData<IntPtr> ResultEx
        {
            get { return Result as BpResultData<IntPtr>; }
        }

        public FormHandleTask() : base(ID)
        {
            // Tracking is switched off, as it is for the other UI tasks here.
            TrackMode = BpTrackMode.None;
        }

        public static IntPtr RunTask()
        {
            var task = new FormHandleTask();
            return task.Run<FormHandleTask>().ResultEx.ResultObject;
        }
    }
}
