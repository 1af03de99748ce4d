using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Repository.Helpers
{
    /// <summary>
    /// Helpers that split large GUID lists into batches for database queries.
    /// </summary>
    public static class DatabaseLinqHelper
    {
        /// <summary>
        /// GUIDs are turned into strings and passed to the string overload.
        /// </summary>
        public static List<T> LoadByParts<T>(this IEnumerable<Guid> guids, GarvolixVmsManager context, Func<GarvolixVmsManager, IEnumerable<string>, IEnumerable<T>> findByPart) where T : class
        {
            var gs = guids.Select(item => item.ToString()).ToList();
            return LoadByParts(gs, context, findByPart);
        }


        /// <summary> Загрузить целевую коллекцию по частям, иначе firebird выдаст exception: max number of string table reached </summary>
        public static List<T> LoadByParts<T>(this IEnumerable<string> guids, GarvolixVmsManager context, Func<GarvolixVmsManager, IEnumerable<string>, IEnumerable<T>> findByPart) where T : class
        {
            // At most 20 GUIDs go into each query, so 45 GUIDs run as batches of 20, 20 and 5.
            var chunk = 20;
            var res = new List<T>();

            var toLoad = guids.ToList();
            // An empty list makes no call to findByPart and returns an empty list.
            while (toLoad.Any())
            {
                chunk = chunk < toLoad.Count ? chunk : toLoad.Count; //Если элементов для обработки меньше чем размер чанка, то извлекаем количество элементов равное оставшемуся
                var part = toLoad.Take(chunk); //Берем очередной блок
                // The part is read lazily; findByPart must consume it before RemoveRange changes
                // the list.
                var loaded = findByPart(context, part); //Получаем список
                res.AddRange(loaded); //Добавляем их в конечный результат
                // Removing from the front keeps the batches in input order.
                toLoad.RemoveRange(0, chunk); //Удаляем загруженные в текущей итерации
            }

            return res;
        }
    }
}
