// Stand-in for DevExpress.XtraEditors.DXErrorProvider.ErrorType, the kind of error a validation
// handler sets on an editor (DownloadFastControl, part 003, sets ErrorType.Default).
namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType
    {
        /// <summary>No error.</summary>
        None,
        /// <summary>An error shown in the default way.</summary>
        Default
    }
}
