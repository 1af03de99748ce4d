/*
 * WCF contract for surveillance grids: listing them, fetching one by Guid or as a default (general
 * or for a monitor), saving them, and turning a grid scheme into a grid.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

    [ServiceContract]
    public interface ISurvGridFacade
    {
        [OperationContract]
        List<MarshalSurvGrid> GetAll();

        [OperationContract]
        MarshalSurvGrid GetDefaultSurvGrid();

        /// <summary>
        /// ParseScheme takes a MarshalGridScheme, for example one returned by
        /// GetGridSchemeCollection, and returns a MarshalSurvGrid. Save takes a grid, not a scheme.
        /// </summary>
        [OperationContract]
        MarshalSurvGrid ParseScheme(MarshalGridScheme scheme);

        [OperationContract]
        Guid Save(MarshalSurvGrid grid);

        [OperationContract]
        IEnumerable<MarshalGridScheme> GetGridSchemeCollection();

        [OperationContract]
        MarshalSurvGrid GetByGuid(Guid survGrid);

        [OperationContract]
        MarshalSurvGrid GetDefaultForMonitor();
    }
}
