/*
 * Declares two empty dialog view-model classes, one deriving from the other.
 */
namespace GARVOLIX.ViewModels.Surveillance.Dialogs
{
    public class ISaveAsDuplicateNameDialogVm {}

    public class SaveAsDuplicateNameDialogVm : ISaveAsDuplicateNameDialogVm
    {}
}
