/*
 * Describes one link in a chain of time-scale states. Each state builds its own list of TimeSpan
 * labels and holds references to the states before and after it. It exposes the TimeSpan
 * thresholds at which a switch becomes due and the checks that test a date against them. Switching
 * is signalled through the two events, whose StateHandler receives the state to move to.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.Controls.Player.TimePanel.TimeScaleWidgets
{
    public delegate void StateHandler(ITimeScaleState state);

     public interface ITimeScaleState
     {
         event StateHandler PreviuosState;

         event StateHandler NextState;

         /// <summary>
         /// Формирование шкалы времени
         /// </summary>
         List<TimeSpan> TimeScaleBuilder();

         void Previuos(TimeSpan date);

         void Next(TimeSpan date);

         bool IsNextState(TimeSpan date);

         bool IsPreviuosState(TimeSpan date);

         ITimeScaleState StatePreviuos { get; }

         ITimeScaleState StateNext { get; }

         TimeSpan DateChangeNextState { get; }

         TimeSpan DateChangePreviuosState { get; }
     }
}
