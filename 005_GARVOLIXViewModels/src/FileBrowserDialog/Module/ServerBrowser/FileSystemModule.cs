/*
 * Module for the server file system tree: its ID is fixed, and each GetNodeProvider call returns a
 * new BasicScenario, whatever tab Guid is passed.
 */
using System;

using GARVOLIX.Utils;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser
{
   public class FileSystemModule : FileSystemModuleBase
   {
      public override INodeProvider GetNodeProvider(Guid tabGuid)
      {
         return new BasicScenario();
      }

      public override string ID
      {
         get { return "ServerFileSystemModule"; }
      }
   }
}
