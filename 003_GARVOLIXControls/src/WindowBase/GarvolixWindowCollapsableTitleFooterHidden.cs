/*
 * A variant that passes true as isHidden to the base constructor, which forwards it to its title
 * bar.
 */
namespace GARVOLIX.Controls.WindowBase
{
    public class GarvolixWindowCollapsableTitleFooterHidden:
        GarvolixWindowCollapsableTitleFooter
    {
        public GarvolixWindowCollapsableTitleFooterHidden()
            :base(true)
        {
        }
    }
}
