using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Графитированые аргументы для операций экспорта
    /// </summary>
    interface IChannels
    {
        /// <summary>
        /// Guids of the channels the export covers. With no modifier, this interface is internal to
        /// its assembly.
        /// </summary>
        IEnumerable<Guid> GetChannels();
    }
}
