/*
 * Repository contract for MarshalSurvGrid, using only the generic IRepository members.
 */
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Surveillance
{
    public interface ISurvGridRepository : IRepository<MarshalSurvGrid>
    {
    }
}
