using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.Core;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export
{
    /// <summary>
    /// Фабрика, позволяющая по маршалируемому объекту, получить нужный экспортер.
    /// </summary>
    public class ExporterFactory : IExporterFactory
    {
        /// <summary>
        /// Создает экспортер для переданного маршалируемого объекта.
        /// </summary>
        /// <param name="inputPack">Объект запроса на создание экспортера.</param>
        /// <returns>Возвращает подходящий запросу экспортер.</returns>
        public IExporter CreateExporter(MarshalPackInfoBase inputPack)
        {
            // The first matching check wins, so a type derived from an earlier one gets that
            // earlier exporter. A null inputPack matches no check and ends in the
            // ArgumentException below.
            if (inputPack is MarshalLocalPackInfo) //простой локальный экспорт
            {
                // The type check above guarantees that the cast result is never null.
                return new SimpleLocalArchiveExporter(inputPack as MarshalLocalPackInfo);
            }
            if (inputPack is MarshalLocalPackInfoFragments) //фрагментный локальный экспорт
            {
                return new FragmentLocalArchiveExporter(inputPack as MarshalLocalPackInfoFragments);
            }
            if (inputPack is MarshalDevicePackInfo) //простой экспорт по видеоустройству
            {
                return new SimpleDeviceArchiveExporter(inputPack as MarshalDevicePackInfo);
            }
            if (inputPack is MarshalDevicePackInfoFragments) //фрагментный экспорт по видеоустройству
            {
                return new FragmentDeviceArchiveExporter(inputPack as MarshalDevicePackInfoFragments);
            }
            //если не уложились в один из перечисленных выше вариантов - выдаем исключение
            throw new ArgumentException(Resource.ExporterFactory_UnsupportedRequest);
        }
    }
}
