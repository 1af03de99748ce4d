/*
 * Window-level view model that only keeps the grid view model handed to its constructor and
 * exposes it read-only for the window's content.
 */
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;

namespace GARVOLIX.ViewModels.TwiceRecords
{
    public class TwiceRecordWindowVm<T, R> : ITwiceRecordWindowVm<T, R> where T : class, ITwiceRecordBaseVm<R> where R : class, IRecord<R>
    {
        public TwiceRecordWindowVm(ITwiceRecordControlBaseVm<T, R> twiceRecordVm)
        {
            TwiceRecordControlVm = twiceRecordVm;
        }

        public ITwiceRecordControlBaseVm<T, R> TwiceRecordControlVm { get; private set; }
    }
}
