/*
 * A checkable video-type option that wraps its VideoTypeData.
 */
using GARVOLIX.ViewModels.Holders.Data;

namespace GARVOLIX.ViewModels.FilterControl
{
    public interface IFilterVideoType
    {
        bool IsChecked { get; set; }
        VideoTypeData VideoTypeData { get; }
    }
}
