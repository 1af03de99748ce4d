/*
 * Repository for surveillance cells, with a lookup by grid Guid and a combined add-or-update call.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Surveillance
{
    public interface ISurveillanceCellRepository : IRepository<MarshalSurvCell>
    {
        IEnumerable<MarshalSurvCell> GetBySurveillanceGuid(Guid gridGuid);

        void AddOrUpdateCell(MarshalSurvCell mSurvCell);
    }
}
