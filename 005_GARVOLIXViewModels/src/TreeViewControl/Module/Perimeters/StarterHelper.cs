/*
 * Perimeter starter helper; adds nothing to StarterHelperBase.
 */
using GARVOLIX.ViewModels.TreeViewControl.Starter;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    public class StarterHelper: StarterHelperBase
    {
    }
}
