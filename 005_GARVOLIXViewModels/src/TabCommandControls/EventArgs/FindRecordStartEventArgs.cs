/*
 * Event data carrying one DateTime, fixed at construction and read-only afterwards.
 */
using System;

namespace GARVOLIX.ViewModels.TabCommandControls.EventArgs
{
    public class FindRecordStartEventArgs : System.EventArgs
    {
        public DateTime Date { get; private set; }
        
        public FindRecordStartEventArgs(DateTime date)
        {
            Date = date;
        }
    }
}
