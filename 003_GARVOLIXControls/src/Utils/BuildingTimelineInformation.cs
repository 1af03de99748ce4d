/*
 * Carries the inputs for building one timeline cell: the cell number, channel, optional event
 * type, explorer flag, optional preloaded events and a start/end pair. The full constructor stores
 * the allowed interval before passing start and end through FixToInterval against it. The two
 * shorter constructors chain into it.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Helpers;
using System;
using System.Collections.Generic;

namespace GARVOLIX.Controls.Utils {
  public class BuildingTimelineInformation {
    public int CellNumber { get; private set; }
    public clChannel Channel { get; private set; }
    public MarshalRecordEventType? EventType { get; private set; }
    public DateTime Start { get; private set; }
    public DateTime End { get; private set; }
    public bool IsExplorer { get; private set; }
    public ITimeInterval AllowedInterval { get; private set; }

    /// <summary>
    /// Unlike the other properties, this has a public setter, so it can be replaced after
    /// construction; it is null when not supplied.
    /// </summary>
    public List<clArchiveEvent> PreloadedEvents { get; set; }

    public BuildingTimelineInformation(int cellNumber, clChannel channel, MarshalRecordEventType? eventType, DateTime start, DateTime end, ITimeInterval allowedInterval, List<clArchiveEvent> preloadedEvents = null, bool isExplorer = false) {
      CellNumber = cellNumber;
      Channel = channel;
      EventType = eventType;
      // Must be assigned before Start and End, because both are adjusted against it.
      AllowedInterval = allowedInterval;
      Start = start.FixToInterval(AllowedInterval);
      End = end.FixToInterval(AllowedInterval);
      IsExplorer = isExplorer;
      PreloadedEvents = preloadedEvents;
    }

    /// <summary>
    /// Builds a range with no event type.
    /// </summary>
    public BuildingTimelineInformation(int cellNumber, clChannel channel, DateTime start, DateTime end, ITimeInterval allowedInterval, List<clArchiveEvent> preloadedEvents = null, bool isExplorer = false) : this(cellNumber, channel, null, start, end, allowedInterval, preloadedEvents, isExplorer) { }

    /// <summary>
    /// Builds a single instant: start is used as both Start and End, with no event type.
    /// </summary>
    public BuildingTimelineInformation(int cellNumber, clChannel channel, DateTime start, ITimeInterval allowedInterval, List<clArchiveEvent> preloadedEvents = null, bool isExplorer = false) : this(cellNumber, channel, null, start, start, allowedInterval, preloadedEvents, isExplorer) { }
  }
}
