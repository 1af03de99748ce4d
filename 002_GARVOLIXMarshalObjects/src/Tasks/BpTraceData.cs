/*
 * Holds six optional start and end timestamps, overall, on the client and on the server; each
 * stays null until it is set.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    using System;

    #region Using directives

    #endregion


    [Serializable]
    public class BpTraceData
    {
        #region Properties: Public

        public DateTime? StartTime;
        public DateTime? EndTime;
        public DateTime? StartTimeOnClient;
        public DateTime? EndTimeOnClient;
        public DateTime? StartTimeOnServer;
        public DateTime? EndTimeOnServer;

        #endregion
    }
}
