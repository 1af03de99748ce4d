/*
 * A time interval bounded by a start and an end moment.
 */
using System;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Helpers
{
    public interface ITimeInterval
    {
        DateTime Start { get; }
        DateTime End { get; }
    }
}
