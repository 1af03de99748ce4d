using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// Служебный класс для хранения пользовательских потоков данных с устройства - реализации для Dahua
    /// </summary>
    internal class DahuaStreamHolder : BaseStreamHolder<int, IDahuaStream>, IDahuaStreamHolder
    {
    }
}
