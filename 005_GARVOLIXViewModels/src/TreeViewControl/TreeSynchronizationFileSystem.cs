/*
 * Keeps a node's children in step with a directory. When the node's data implements
 * ISynchronizationFileSystem, Start watches that data's Path and routes every create, change,
 * delete or rename event to ReloadNode. ReloadNode lets through entries without an extension and
 * files whose extension matches the pattern built from initPatternFiles. For those it fetches the
 * children again from the node's provider and merges them in with TreeHelper.AddOrUpdate.
 * FileSystemWatcher raises its events on thread-pool threads, so that reload runs off the thread
 * that called Start.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;


namespace GARVOLIX.ViewModels.TreeViewControl {
    /// <summary>
    /// Синхронизация дерева действий с Файловой системой для обновления ноды
    /// </summary>
    public class TreeSynchronizationFileSystem {

        public static readonly string[] initPatternFiles = { ".rva", ".avi", ".mkv" };

        private readonly NodeViewData nodeViewData;

        private readonly string patternFiles = "";

        /// <summary>
        /// Инициализация объекта
        /// </summary>
        /// <param name="nodeViewData">Корневая нода которую следить</param>
        public TreeSynchronizationFileSystem(NodeViewData nodeViewData) {
            this.nodeViewData = nodeViewData;
            if (initPatternFiles != null){
                foreach (var s in initPatternFiles){
                    // Example: the three default extensions give the regex \.rva|\.avi|\.mkv, with
                    // each dot escaped.
                    if (patternFiles.Length > 0) patternFiles += "|";
                        patternFiles += "\\"+s;
                    }
                
            }
        }

        /// <summary>
        /// Запускает
        /// </summary>
        public void Start() {
            if (nodeViewData == null || !(nodeViewData.NodeData is ISynchronizationFileSystem)) 
                return;

            // Each Start call creates a new watcher, and it watches only the top directory because
            // IncludeSubdirectories is left false.
            var watcher = new FileSystemWatcher {
                Filter = "*.*",
                Path = ((ISynchronizationFileSystem)nodeViewData.NodeData).Path,
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.FileName | NotifyFilters.DirectoryName
            };
            
            watcher.Changed-= OnChanged;
            watcher.Created-= OnChanged;
            watcher.Deleted-= OnChanged;
            watcher.Renamed-= OnRenamed;

            watcher.Changed += OnChanged;
            watcher.Created += OnChanged;
            watcher.Deleted += OnChanged;
            watcher.Renamed += OnRenamed;

            watcher.EnableRaisingEvents = true;
        }

        private void OnChanged(object sender, FileSystemEventArgs e) {

            ReloadNode(e);
        }


        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            ReloadNode(e);
        }

        private void ReloadNode(FileSystemEventArgs e)
        {
            var file = new DirectoryInfo(e.FullPath);
            // A name without a dot has an empty Extension, which covers typical folder names.
            bool isSuitable = string.IsNullOrEmpty(file.Extension);


            // The match is unanchored and case-insensitive; for example, C:\Video\clip.AVI yields
            // .AVI, which matches.
            isSuitable = isSuitable ||
                (Regex.IsMatch(getFileExt(e.FullPath), patternFiles, RegexOptions.IgnoreCase)
                        );
            var newNodeDirectory = ((ISynchronizationFileSystem)nodeViewData.NodeData).Path;

            if (!newNodeDirectory.EndsWith("\\"))
                newNodeDirectory += "\\";

            // Requires the event path to equal the watched directory plus the entry name; for
            // example, C:\Video\ and clip.avi give C:\Video\clip.avi.
            if (isSuitable && e.FullPath == Path.Combine(newNodeDirectory, e.Name))
            {

                    var nodeProvider = nodeViewData.ProviderData.Provider;
                    var newChildren = nodeProvider.GetNodes(nodeViewData);

                    new TreeHelper().AddOrUpdate(nodeViewData.Nodes, newChildren, true);
             }
        
        }

        /// <summary>
        /// Returns the text from the last dot of the whole path, dot included, or an empty string
        /// for null, empty or dotless paths.
        /// </summary>
        private static string getFileExt(string filePath)
        {
            if (filePath == null) return "";
            if (filePath.Length == 0) return "";
            if (filePath.LastIndexOf(".") == -1) return "";
    
                return filePath.Substring(filePath.LastIndexOf("."));
        }
    }
}
