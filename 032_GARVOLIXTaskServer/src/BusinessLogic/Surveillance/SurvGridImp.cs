/*
 * Manages surveillance grid layouts. It builds default grids from stored schemes, loads saved
 * grids together with their cells and parsed scheme, and saves grids by rewriting their cell rows.
 * A scheme keeps its layout as serialized XML, and ParseGridSchemeInternal fills the row, column
 * and cell lists of the scheme object in place. GetDefaultSurvGrid, ParseScheme,
 * GetGridSchemeCollection and FillData all run that parse before handing a scheme out. The
 * overridden save hooks work as a set: BeforeSave validates the grid and clears alarm triggers on
 * deletion, Add and Update write the grid row and then replace its cells, and AfterSave announces
 * changes to non-system grids.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator.SurvGrid;
using GARVOLIX.Repository.Exception;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Exceptions;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Surveillance
{
    /// <summary>
    /// Keeps its own reference to the grid repository next to the generic base, which is typed on
    /// the same repository and validator, and exposes the grid operations through both the
    /// implementation and facade interfaces.
    /// </summary>
    class SurvGridImp :
        BusinessLogicBaseImp<MarshalSurvGrid, ISurvGridRepository, SurvGridValidator>,
        ISurvGridImp,
        ISurvGridFacade
    {
        /// <summary>
        /// Holds grid rows, used by Add, Update and Remove and by GetAll.
        /// </summary>
        private readonly ISurvGridRepository _gridRepository;
        /// <summary>
        /// Holds cell rows per grid Guid; FillData reads them and SaveCellCollectionChanges
        /// replaces them.
        /// </summary>
        private readonly ISurveillanceCellRepository _survCellRepository;
        /// <summary>
        /// Holds schemes whose SerializedScheme bytes are parsed into row, column and cell lists.
        /// </summary>
        private readonly IGridSchemeRepository _gridSchemeRepository;
        /// <summary>
        /// Used to drop cells whose channel no longer exists and as a fallback channel source in
        /// FillData.
        /// </summary>
        private readonly IChannelImp _channelImp;
        /// <summary>
        /// Resolved from the container only on first use, which happens in BeforeSave when a grid
        /// is being deleted.
        /// </summary>
        private readonly Lazy<IAlarmTemplateImp> _alarmTemplateImp =
            new Lazy<IAlarmTemplateImp>(IoCServiceServer.Instance.Get<IAlarmTemplateImp>);

        public SurvGridImp
            (ISurvGridRepository gridRepository,
             ISurveillanceCellRepository survCellRepository,
             IGridSchemeRepository gridSchemeRepository,
             IChannelImp channelImp
                )
        {
            _gridRepository = gridRepository;
            _survCellRepository = survCellRepository;
            _gridSchemeRepository = gridSchemeRepository;
            _channelImp = channelImp;
        }

        //================================================================================================
        /// <summary>
        /// Получить дефолтную раскладку видеонаблюдения
        /// </summary>
        /// <returns></returns>
        public MarshalSurvGrid GetDefaultSurvGrid()
        {
            // The configured scheme name is matched case-insensitively, so "Grid4" matches a
            // stored "GRID4"; without a match the first scheme in repository order is used, and
            // the method throws only when the repository returns no schemes.
            string shemeName = ServerNodeParameters.Instance.DefaultGridSchemeName;

            List<MarshalGridScheme> schemes = _gridSchemeRepository.GetAll();
            MarshalGridScheme scheme = schemes.FirstOrDefault(s => s.SchemeName.Equals(shemeName, StringComparison.OrdinalIgnoreCase)) ??
                schemes.FirstOrDefault();
            if (scheme == null)
            {
                // Не найдена дефолтная раскладка видеонаблюдения
                throw new BusinessLogicException(TaskServerResources.GridManager_DefaultSurvGridNotFound);
            }
            MarshalSurvGrid survGrid = ParseScheme(scheme);
            // Marking the grid as a system grid keeps it out of GetAll and stops AfterSave from
            // raising a change event for it.
            survGrid.IsSystemGrid = true;
            survGrid.SetCreated();
            survGrid.Name = string.Format(TaskServerResources.GridManager_NewSurvName, scheme.SchemeName);

            return survGrid;
        }
        //================================================================================================
        public MarshalSurvGrid ParseScheme(MarshalGridScheme scheme)
        {
            // Parsing mutates the caller's scheme object, filling its CellList, RowList and
            // ColumnList before it is attached to the grid.
            ParseGridSchemeInternal(scheme);
            Guid newGuid = Guid.NewGuid();
            // Each call creates a grid with a fresh Guid and passes the scheme's Guid as the
            // second constructor argument, so two calls on one scheme give two distinct grids.
            MarshalSurvGrid newSurvGrid =
                new MarshalSurvGrid(newGuid, scheme.Guid)
                    {
                        Scheme = scheme,
                        Name = string.Format(TaskServerResources.GridManager_NewSurvName, scheme.SchemeName)
                    };
            return newSurvGrid;
        }
        //================================================================================================
        /// <summary>
        /// Получить список схем видеонаблюдения
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MarshalGridScheme> GetGridSchemeCollection()
        {
            List<MarshalGridScheme> marshSurvGrids = _gridSchemeRepository.GetAll();
            foreach (MarshalGridScheme scheme in marshSurvGrids)
            {
                // The returned grid is discarded; the call runs only so that each scheme gets its
                // lists parsed, which the sort below needs.
                ParseScheme(scheme);
            }
            // Orders schemes by ascending cell count, so a 4-cell scheme comes before a 9-cell
            // one. The comparison never returns 0, so schemes with equal counts have no defined
            // relative order.
            marshSurvGrids.Sort((scheme, gridScheme) => scheme.CellList.Count >= gridScheme.CellList.Count ? 1 : -1);
            return marshSurvGrids;
        }
        //================================================================================================
        public MarshalSurvGrid GetDefaultForMonitor()
        {
            MarshalSurvGrid defaultSurvGrid = GetDefaultSurvGrid();

            // The name and Guid of the default grid are replaced. The Guid becomes the configured
            // default config-window value, which RemoveEntityInternal also uses as the fallback
            // for windows that lose their grid.
            defaultSurvGrid.Name = TaskServerResources.ConfigWindowImp_DefaultSurvGrid;
            defaultSurvGrid.Guid = ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindowMonitor;

            return defaultSurvGrid;
        }
        //================================================================================================
        public override List<MarshalSurvGrid> GetAll()
        {
            // System grids are filtered out, and each remaining grid is loaded with its cells and
            // scheme through FillData.
            List<MarshalSurvGrid> grids = _gridRepository.GetAll().Where(dr => !dr.IsSystemGrid).ToList();
            foreach (MarshalSurvGrid grid in grids)
            {
                FillData(grid);
            }
            return grids;
        }
        //================================================================================================
        protected override void BeforeSave(MarshalSurvGrid mEntity)
        {
            // Проверяем, что задан идентификатор
            Utils.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(mEntity, "mEntity");
            // Guid.Empty counts as unset, because it is the key used for cell rows and triggers.
            if (mEntity.Guid == Guid.Empty)
            {
                // У раскладки не задан идентификатор
                throw new BusinessLogicException(Resource.SurvGridImp_GuidCanNotHaveNullValue);
            }
            if (string.IsNullOrEmpty(mEntity.Name))
            {
                // У раскладки не задано имя
                throw new BusinessLogicException(Resource.SurvGridImp_NameCanNotHaveNullValue);
            }
            // Если запись удаляется, то удаляем триггеры с ней
            if (mEntity.IsDeleted)
            {
                // Triggers that refer to the grid are removed during validation, before the
                // repository deletes the grid itself.
                _alarmTemplateImp.Value.DeleteTriggersWithSurvGrid(mEntity.Guid);
            }
        }
        //================================================================================================
        protected override void AddEntityInternal(MarshalSurvGrid mEntity)
        {
            try
            {
                // An existing grid with the same Guid turns Add into an update, so adding twice
                // does not create a duplicate row.
                if (GetByGuid(mEntity.Guid) != null)
                {
                    _gridRepository.Update(mEntity);
                }
                else
                {
                    _gridRepository.Create(mEntity);
                    // Only newly created grids stamp their Guid onto the cells. On the update path
                    // the cells keep whatever GridGuid they already carry.
                    foreach (MarshalSurvCell cell in mEntity.CellCollection)
                    {
                        cell.GridGuid = mEntity.Guid;
                    }
                }

                // Runs for both branches; a RepositoryException from any of these calls is
                // reported as a missing grid, and the original exception is not kept as the inner
                // exception.
                SaveCellCollectionChanges(mEntity);
            }
            catch (RepositoryException)
            {
                throw new GridNotFoundException(string.Format(Resource.SurvGridImp_LayoutWithIdentifierNotFound, mEntity.Guid));
            }
        }
        //================================================================================================
        protected override void UpdateEntityInternal(MarshalSurvGrid mEntity)
        {
            try
            {
                _gridRepository.Update(mEntity);

                // Cells are replaced in full after the grid row is updated, so the current
                // CellCollection becomes the stored set.
                SaveCellCollectionChanges(mEntity);
            }
            catch (RepositoryException)
            {
                throw new GridNotFoundException(string.Format(Resource.SurvGridImp_LayoutWithIdentifierNotFound, mEntity.Guid));
            }
        }
        //================================================================================================
        protected override void RemoveEntityInternal(MarshalSurvGrid mEntity)
        {
            try
            {
                // Удаляем параметры отображения видеонаблюдения под задачами
                IWindowPropertiesImp windowPropertiesImp = IoCServiceServer.Instance.Get<IWindowPropertiesImp>();
                // Dependent records go first: window properties for this grid are removed, then
                // config windows that use it are pointed at the default config-window Guid, and
                // only then is the grid deleted.
                windowPropertiesImp.DeleteIfExistSurveillance(mEntity.Guid);

                // Устанавливаем дефолтную раскладку видеонаблюдения на конфиг-окнах, которые используют удаляемую 
                IConfigWindowMonitorImp windowMonitor = IoCServiceServer.Instance.Get<IConfigWindowMonitorImp>();
                windowMonitor.SetSurvGrid(mEntity.Guid, ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindowMonitor);
                _gridRepository.Delete(mEntity);
            }
            catch (DbUpdateException ex)
            {
                // A database update failure during removal is wrapped with the grid's name, and
                // the original exception is kept as the inner exception.
                throw new BusinessLogicException(string.Format(TaskServerResources.Surveillance_NotDeleteForeignKey, mEntity.Name), ex);
            }
        }
        //================================================================================================
        protected override void AfterSave(MarshalSurvGrid mEntity)
        {
            // Only user grids raise SurveillanceChanged; the entity is marked saved in either
            // case.
            if (!mEntity.IsSystemGrid)
            {
                EventHolder
                    .Instance
                    .RaiseEvent(new SurveillanceChanged(mEntity));
            }
            mEntity.SetSavedOk();
        }
        //================================================================================================
        protected override void FillData(MarshalSurvGrid mEntity, bool isLoadChild = true)
        {
            // A null entity is ignored, which lets callers pass a failed lookup without checking
            // it.
            if (mEntity == null)
            {
                return;
            }
            //--------------------------------------------------------------------------------------------
            List<MarshalSurvCell> cells = _survCellRepository.GetBySurveillanceGuid(mEntity.Guid).ToList();
            // Если камера была удалена, удаляем их из отображения
            foreach (MarshalSurvCell survCell in cells.ToList())
            {
                if (!_channelImp.IsExist(survCell.ChannelGuid))
                {
                    cells.Remove(survCell);
                }
            }
            mEntity.CellCollection = cells;
            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            foreach (MarshalSurvCell survCells in mEntity.CellCollection)
            {
                // The channel is looked up only when the cell has none yet and a non-empty
                // ChannelGuid. The system perimeter is asked first and the channel service second.
                if (survCells.Channel == null && survCells.ChannelGuid != Guid.Empty)
                {
                    survCells.Channel = systemPerimeter.GetChannel(survCells.ChannelGuid)
                                        ?? _channelImp.GetByGuid(survCells.ChannelGuid, true);
                }
            }
            //--------------------------------------------------------------------------------------------
            MarshalGridScheme scheme = _gridSchemeRepository.GetByGuid(mEntity.SchemeGuid);
            // The scheme is loaded by SchemeGuid and parsed, and SetSavedOk then marks the freshly
            // loaded entity as having no pending changes.
            ParseGridSchemeInternal(scheme);
            mEntity.Scheme = scheme;
            mEntity.SetSavedOk();
        }
        //=====================================================================================================
        private void SaveCellCollectionChanges(MarshalSurvGrid survGrid)
        {
            // Удалили все старые ячейки видеонаблюдения и добавляем новые
            List<MarshalSurvCell> oldCells = _survCellRepository.GetBySurveillanceGuid(survGrid.Guid).ToList();

            // Every stored cell for the grid is deleted and every cell in CellCollection is
            // created again, with no diff. An empty collection leaves the grid with no cells.
            foreach (MarshalSurvCell oldCell in oldCells)
            {
                _survCellRepository.Delete(oldCell);
            }
            foreach (MarshalSurvCell newCell in survGrid.CellCollection)
            {
                _survCellRepository.Create(newCell);
            }
        }
        //=====================================================================================================
        private void ParseGridSchemeInternal(MarshalGridScheme gridScheme)
        {
            // Expects a root element with direct Row (Height), Column (Width) and Cell (Num, Row,
            // Column, optional RowSpan and ColumnSpan) children. A missing required attribute
            // throws InvalidOperationException with no message.
            List<MarshalSchemeRow> rows = new List<MarshalSchemeRow>();
            List<MarshalSchemeColumn> columns = new List<MarshalSchemeColumn>();
            List<MarshalSchemeCell> cells = new List<MarshalSchemeCell>();

            using (MemoryStream stream = new MemoryStream(gridScheme.SerializedScheme))
            {
                XmlReader reader = XmlReader.Create(stream);
                XElement xmlDocument = XElement.Load(reader);

                foreach (XElement row in xmlDocument.Elements("Row"))
                {
                    XElement xRow = row;
                    if (xRow.Attribute("Height") == null)
                    {
                        throw new InvalidOperationException();
                    }
                    // The int cast on an XAttribute throws FormatException for non-integer text,
                    // so the scheme bytes must hold plain integers.
                    int height = (int)xRow.Attribute("Height");
                    rows.Add(new MarshalSchemeRow(height));
                }
                
                foreach (XElement column in xmlDocument.Elements("Column"))
                {
                    XElement xColumn = column;
                    if (xColumn.Attribute("Width") == null)
                    {
                        throw new InvalidOperationException();
                    }
                    int width = (int)xColumn.Attribute("Width");
                    columns.Add(new MarshalSchemeColumn(width));
                }
                foreach (XElement cell in xmlDocument.Elements("Cell"))
                {
                    XElement xCell = cell;
                    if (xCell.Attribute("Num") == null)
                    {
                        throw new InvalidOperationException();
                    }
                    int num = (int)xCell.Attribute("Num");
                    if (xCell.Attribute("Row") == null)
                    {
                        throw new InvalidOperationException();
                    }
                    int curRow = (int)xCell.Attribute("Row");
                    if (xCell.Attribute("Column") == null)
                    {
                        throw new InvalidOperationException();
                    }
                    int curColumn = (int)xCell.Attribute("Column");
                    // A missing or zero span becomes 1, so RowSpan="0" gives 1 and RowSpan="2"
                    // stays 2; negative values pass through unchanged.
                    int rowSpan = xCell.Attribute("RowSpan") != null ? (int)xCell.Attribute("RowSpan") : 1;
                    if (rowSpan == 0)
                        rowSpan = 1;
                    int columnSpan = xCell.Attribute("ColumnSpan") != null ? (int)xCell.Attribute("ColumnSpan") : 1;
                    if (columnSpan == 0)
                        columnSpan = 1;

                    cells.Add(new MarshalSchemeCell(num, curRow, curColumn, rowSpan, columnSpan));
                }
            }
            // The lists are assigned only after the whole document parses, so a parse failure
            // leaves the scheme's previous lists in place.
            gridScheme.CellList = cells;
            gridScheme.RowList = rows;
            gridScheme.ColumnList = columns;
        }
        //=====================================================================================================
    }
}
