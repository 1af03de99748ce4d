/*
 * Wraps a folder browser request as a BizTask. RunTask creates and runs the task, then unwraps the
 * dialog result and the chosen path.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskClient.Tasks
{
    public class FolderBrowserTask : BizTask
    {
        public const string ID = "FolderBrowserTask";

        public new BpResultData<FolderBrowserResultForm> ResultEx
        {
            // This is null when Result is not of this generic type, and RunTask would then throw
            // on ResultObject.
            get { return Result as BpResultData<FolderBrowserResultForm>; }
        }

        public FolderBrowserTask() : base(ID)
        {
            TrackMode = BpTrackMode.None;
        }

        public static FolderBrowserResultForm RunTask()
        {
            var task = new FolderBrowserTask();
            return task.Run<FolderBrowserTask>().ResultEx.ResultObject;
        }
    }

    public class FolderBrowserResultForm
    {
        public DialogResultForm DialogResultForm { get; set; }
        public String SelectedPath { get; set; }
    }
}
