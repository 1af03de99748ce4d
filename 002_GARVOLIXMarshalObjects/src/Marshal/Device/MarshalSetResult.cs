/*
 * Wraps the per-channel results of a set operation; the sequence is stored as given, not copied,
 * and only the constructor sets it.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalSetResult : MarshalObject
    {
        public IEnumerable<MarshalDeviceSetResult> ResultsCollection { get; private set; }

        public MarshalSetResult(IEnumerable<MarshalDeviceSetResult> resultsCollection)
        {
            ResultsCollection = resultsCollection;
        }
    }
}
