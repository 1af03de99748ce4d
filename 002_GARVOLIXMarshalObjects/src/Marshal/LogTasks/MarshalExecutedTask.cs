/*
 * Records one executed task: its id, execution time, user login and task tree as raw bytes.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.LogTasks
{
    public class MarshalExecutedTask : MarshalObject
    {
        public Guid TaskId { get; set; }
        public DateTime ExecutedDate { get; set; }
        public string UserLogin { get; set; }
        public byte[] TaskTree { get; set; }
    }
}
