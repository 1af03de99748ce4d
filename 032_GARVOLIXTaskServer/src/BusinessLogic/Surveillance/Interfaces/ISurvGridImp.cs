using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces
{
    /// <summary>
    /// Surveillance layouts: stored layouts, the default ones and layouts built from grid schemes.
    /// </summary>
    internal interface ISurvGridImp : IBusinessLogicBaseImp<MarshalSurvGrid>
    {
        MarshalSurvGrid GetDefaultSurvGrid();

        MarshalSurvGrid GetDefaultForMonitor();

        IEnumerable<MarshalGridScheme> GetGridSchemeCollection();

        MarshalSurvGrid ParseScheme(MarshalGridScheme scheme);
    }
}
