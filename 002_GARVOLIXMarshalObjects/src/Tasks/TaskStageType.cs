/*
 * Lists the kinds of task stage as byte values, LongTerm being zero.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
  public enum TaskStageType : byte
  {
    LongTerm,
    ShortTerm,
    ProgressEnabled,
    PercentBased,
    RecordProgress
  }
}
