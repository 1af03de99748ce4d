/*
 * Moves the post-record flag and the post-record seconds between client and marshal form. Both are
 * copied unchanged and no range is checked, so a negative PostRecordSecond, or seconds set while
 * IsPostRecord is false, pass through as they are.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Post-recording of a record trigger (MarshalTriggerRecordParameters).
    /// </summary>
    public class clTriggerRecordParameters : clTriggerParametersBase
    {
        public bool IsPostRecord { get; set; }

        public int PostRecordSecond { get; set; }

        internal override void Update(MarshalTriggerParametersBase mParameters)
        {
            var mRecord = (MarshalTriggerRecordParameters)mParameters;
            IsPostRecord = mRecord.IsPostRecord;
            PostRecordSecond = mRecord.PostRecordSecond;
        }

        internal override void FillMarshal(MarshalTriggerParametersBase mParameters)
        {
            var mRecord = (MarshalTriggerRecordParameters)mParameters;
            mRecord.IsPostRecord = IsPostRecord;
            mRecord.PostRecordSecond = PostRecordSecond;
        }
    }
}
