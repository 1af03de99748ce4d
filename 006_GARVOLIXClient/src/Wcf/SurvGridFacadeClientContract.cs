/*
 * Client-side implementation of ISurvGridFacade for reading, parsing and saving surveillance
 * grids. Every method wraps the same-named proxy operation in a lambda and runs it through the
 * inherited wrapper's Execute, passing arguments and results through unchanged. The base
 * ClientContract is created from server metadata with buffered transfer, so whole grid and scheme
 * objects travel as single in-memory messages. WcfEndpointName supplies the endpoint name.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Wcf
{
    public class SurvGridFacadeClientContract: ClientContract<ISurvGridFacade>, ISurvGridFacade
    {
        public SurvGridFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered) { }

        protected override string WcfEndpointName
        {
            get { return "SurvGridFacade"; }
        }

        public List<MarshalSurvGrid> GetAll()
        {
            return wrapper.Execute<List<MarshalSurvGrid>>(proxy => proxy.GetAll());
        }

        /// <summary>
        /// GetDefaultSurvGrid and GetDefaultForMonitor are separate remote operations, and neither
        /// takes an argument.
        /// </summary>
        public MarshalSurvGrid GetDefaultSurvGrid()
        {
            return wrapper.Execute<MarshalSurvGrid>(proxy => proxy.GetDefaultSurvGrid());
        }

        /// <summary>
        /// Sends a scheme object and returns the grid object produced by the remote ParseScheme.
        /// </summary>
        public MarshalSurvGrid ParseScheme(MarshalGridScheme scheme)
        {
            return wrapper.Execute<MarshalSurvGrid>(proxy => proxy.ParseScheme(scheme));
        }

        public Guid Save(MarshalSurvGrid grid)
        {
            return wrapper.Execute<Guid>(proxy => proxy.Save(grid));
        }

        /// <summary>
        /// The generic argument of Execute matches the declared IEnumerable return type.
        /// </summary>
        public IEnumerable<MarshalGridScheme> GetGridSchemeCollection()
        {
            return wrapper.Execute<IEnumerable<MarshalGridScheme>>(proxy => proxy.GetGridSchemeCollection());
        }

        public MarshalSurvGrid GetByGuid(Guid survGrid)
        {
            return wrapper.Execute<MarshalSurvGrid>(proxy => proxy.GetByGuid(survGrid));
        }

        public MarshalSurvGrid GetDefaultForMonitor()
        {
            return wrapper.Execute<MarshalSurvGrid>(proxy => proxy.GetDefaultForMonitor());
        }
    }
}
