/*
 * Record of one task run: task id, execution time, user login and a binary TASK_TREE payload.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class EXECUTED_TASK
    {
        public string TASK_ID { get; set; }
        public System.DateTime EXECUTE_DATE { get; set; }
        public string USER_LOGIN { get; set; }
        public byte[] TASK_TREE { get; set; }
    }
}
