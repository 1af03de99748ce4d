using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// Методы по работе с потоком данных с устройства 
    /// и запуск обработчиков новых кадров - реализации для Dahua.
    /// Для остановки всех потоков вызвать Stop() для каждого потока.
    /// </summary>
    internal class DahuaDeviceStream : BaseDeviceStream<IDahuaStreamHolder, IDahuaStream, int>, IDahuaDeviceStream
    {
        /// <summary>
        /// Методы по работе с потоком данных с устройства 
        /// и запуск обработчиков новых кадров - реализации для Dahua.
        /// Для остановки всех потоков вызвать Stop() для каждого потока.
        /// </summary>
        /// <param name="streamHolder">Служебный класс для хранения пользовательских потоков данных с устройства</param>
        public DahuaDeviceStream(IDahuaStreamHolder streamHolder)
            : base(streamHolder)
        {
        }

        /// <summary>
        /// Идентификатор производителя устройства. 
        /// </summary>
        /// <remarks>Не может изменяться производителем</remarks>
        protected override int VendorId
        {
            // Fixed vendor identifier for this device family; it must not change.
            get { return (int)Vendor.Dahua; }
        }
    }
}
