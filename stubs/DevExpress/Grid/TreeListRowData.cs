// Stand-in for DevExpress.Xpf.Grid.TreeList.TreeListRowData, the item a tree list hands to a
// DataTemplateSelector; TemplateDataTemplateSelector (part 003) reads its Row.
namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// A tree list row: the data object it shows.
    /// </summary>
    public class TreeListRowData
    {
        public TreeListRowData(object row)
        {
            Row = row;
        }

        public object Row { get; private set; }
    }
}
