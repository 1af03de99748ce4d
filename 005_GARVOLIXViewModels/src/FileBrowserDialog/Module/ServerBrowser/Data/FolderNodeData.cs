/*
 * Node data for a folder on a server, wrapping a clFolder; it is the only node kind here that can
 * be renamed. SetName stages a rename by recording the old path and rewriting the path and name.
 * Save then writes the folder and turns a BusinessLogicException into a FolderErrorException, so
 * the two calls must come in that order.
 */
using System;
using System.Linq;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Exceptions;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

using Directory = System.IO.Directory;
using Path = System.IO.Path;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data
{
   public class FolderNodeData :
      NodeDataBase,
      IDirectoryNode,
      IDirectoryEditable,
      INodeRename,
      INodeRegisterCommand
   {
      public readonly clFolder       Folder;
      public readonly clConfigServer Server;
      public FolderNodeData(clConfigServer server, clFolder folder)
      {
         Server = server;
         Folder = folder;
      }

      public override string NodeImageKey
      {
         get { return "FileSystemModule.IconFolder"; }
      }
      public override string NodeCaption
      {
         get { return Folder.Name; }
      }

      public override bool EqualsTo(ItemData obj)
      {
         FolderNodeData e = (FolderNodeData)obj;
         // Equality needs the same server and the same folder path; the hash below uses only the
         // path, which still agrees with this.
         return Server.Equals(e.Server) && Folder.Path == e.Folder.Path;
      }
      public override int GetHashCodeDict()
      {
         return Folder.Path.GetHashCode() ^ GetType().GetHashCode();
      }

     
      #region IDirectoryNode

      clConfigServer IDirectoryNode.Server
      {
         get { return Server; }
      }

      string IDirectoryNode.Name
      {
         get { return NodeCaption; }
      }

      string IDirectoryNode.Path
      {
         get { return Folder.Path; }
      }

      public bool IsEditable
      {
         get { return true; }
      }
      #endregion

      #region Rename
      public void SetName(string name)
      {
         // A name that differs only in letter case counts as unchanged, so no rename is staged.
         if(Folder.Name.Equals(name,StringComparison.OrdinalIgnoreCase))
            return;

         Folder.OldPath = Folder.Path;
         // The new path keeps the parent directory: renaming C:\data\old to new gives OldPath
         // C:\data\old and Path C:\data\new.
         Folder.Path = Path.Combine(Path.GetDirectoryName(Folder.Path), name);
         Folder.Name = name;
      }
      public void Save(string name)
      {
         // Save is called after SetName, which already set Folder.Name to name, so the staged
         // rename is found by comparing OldPath with Path.
         if (string.IsNullOrEmpty(Folder.OldPath) || Folder.OldPath.Equals(Folder.Path, StringComparison.OrdinalIgnoreCase))
            return;

         try
         {
             Folder.SetEdited();
             Folder.Save();
             // After a successful save OldPath equals Path, so a repeated Save returns at once.
             Folder.OldPath = Folder.Path;
         }
         catch (Exception e)
         {
            // Only BusinessLogicException becomes a user-facing FolderErrorException; other
            // exceptions are passed on as they are.
            if (e is BusinessLogicException)
            {
               // If a directory already exists at the new path, the already-exists message is
               // shown in place of the exception's own text.
               if (Directory.Exists(Folder.Path))
               {
                  throw new FolderErrorException(Resources.FolderAlreadyExistsException_Message);
               }
               throw new FolderErrorException(e.Message);
            }
            throw;
         }
      }
      public string Validate(string name)
      {
         return null;
      }
      #endregion

      bool INodeRegisterCommand.CanRegister(ItemData data)
      {
         FolderNodeData node = data as FolderNodeData;
         // Returns true for data that is not a FolderNodeData, null included; a folder qualifies
         // only when it has at least one subfolder.
         return node == null || node.Folder.Folders.Any();
      }
   }
}
