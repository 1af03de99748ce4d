/*
 * Widget-side view of the time scale: it steps to the previous or next scale at a TimeSpan,
 * exposes the current labels and their count, and answers whether a step is due.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.Controls.Player.TimePanel.TimeScaleWidgets
{
    public interface ITimeScaleWidget
    {
        void PreviuosTimeScale(TimeSpan date);

        void NextTimeScale(TimeSpan date);

        int Count { get; }

        List<TimeSpan> Labels { get; }

        bool IsNextState(TimeSpan date);

        bool IsPreviuosState(TimeSpan date);
    }
}
