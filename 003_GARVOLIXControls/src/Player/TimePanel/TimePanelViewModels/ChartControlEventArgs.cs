/*
 * Carries a collection change kind and the line series it affects. TimeControl appends LineSeries
 * on Add, and on Reset it removes all series after the first without reading LineSeries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DevExpress.Xpf.Charts;

namespace GARVOLIX.Controls.Player.TimePanel.TimePanelViewModels
{
    class ChartControlEventArgs : EventArgs
    {
        public NotifyCollectionChangedAction Action { get; set; }
        public IEnumerable<LineSeries2D> LineSeries { get; set; }
        public ChartControlEventArgs(NotifyCollectionChangedAction action, IEnumerable<LineSeries2D> lineSeries)
        {
            Action = action;
            LineSeries = lineSeries;
        }
    }
}
