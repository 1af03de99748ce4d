/*
 * Tree view model for the folder browser dialog: it passes true to the base constructor, leaves
 * the tree editable and builds its controller from a FileSystemModule.
 */
namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.LocalBrowser
{
   using GARVOLIX.ViewModels.TreeViewControl;
   using GARVOLIX.ViewModels.TreeViewControl.Controller;
   using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

   public class TreeViewFolderBrowserDialogVm : TreeViewControlBaseVm
   {
      protected override ModuleBase Module
      {
         get { return new FileSystemModule(); }
      }
      public TreeViewFolderBrowserDialogVm()
         : base(true)
      {
         IsReadOnly = false;
      }

      private ITreeController _controller;
      /// <summary>
      /// Creates the controller on the first call and returns that same instance on every later
      /// call.
      /// </summary>
      protected override ITreeController GetController()
      {
         return _controller ?? (_controller = new TreeController(this, Module));
      }

   }
}
