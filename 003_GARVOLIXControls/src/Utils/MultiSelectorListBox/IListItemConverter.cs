/*
 * Maps items between a master list and a target list in both directions.
 */
namespace GARVOLIX.Controls.Utils.MultiSelectorListBox
{
	public interface IListItemConverter
	{
		object Convert(object masterListItem);

		object ConvertBack(object targetListItem);
	}
}
