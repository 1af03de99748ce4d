// Stand-in for DevExpress.Xpf.Editors.ComboBoxEdit, the filter drop-down whose ItemsSource the
// grid filter handlers of part 003 replace or trim (FilterPopupEventArgs.ComboBoxEdit). A WPF
// ComboBox.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
    }
}
