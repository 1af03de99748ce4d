/*
 * Forwards every surveillance-grid request to an ISurvGridImp that is resolved once when the
 * facade is constructed. The requests cover stored grids, the default grids, saving, and
 * converting a MarshalGridScheme into a MarshalSurvGrid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Surveillance
{
	public class SurvGridFacade : ISurvGridFacade
	{
		private readonly ISurvGridImp _survGridImp = IoCServiceServer.Instance.Get<ISurvGridImp>();

		public List<MarshalSurvGrid> GetAll()
		{
			return _survGridImp.GetAll();
		}

		/// <summary>
		/// The implementation's IEnumerable is returned as is, so any deferred evaluation it
		/// carries happens when the caller enumerates it.
		/// </summary>
		public IEnumerable<MarshalGridScheme> GetGridSchemeCollection()
		{
			return _survGridImp.GetGridSchemeCollection();
		}

		public MarshalSurvGrid ParseScheme(MarshalGridScheme scheme)
		{
			return _survGridImp.ParseScheme(scheme);
		}

		public MarshalSurvGrid GetDefaultSurvGrid()
		{
			return _survGridImp.GetDefaultSurvGrid();
		}

		public Guid Save(MarshalSurvGrid grid)
		{
			return _survGridImp.Save(grid);
		}

		public MarshalSurvGrid GetByGuid(Guid survGrid)
		{
			return _survGridImp.GetByGuid(survGrid);
		}

		public MarshalSurvGrid GetDefaultForMonitor()
		{
			return _survGridImp.GetDefaultForMonitor();
		}
	}
}
