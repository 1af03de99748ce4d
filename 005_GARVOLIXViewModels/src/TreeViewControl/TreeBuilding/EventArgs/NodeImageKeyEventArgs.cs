/*
 * Event arguments that carry an icon key string, set in the constructor and read-only after that.
 */
using System;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.EventArgs
{
    public class NodeImageKeyEventArgs : System.EventArgs
    {
        public string Icon { get; private set; }
        public NodeImageKeyEventArgs(string icon)
        {
            Icon = icon;
        }
    }
}
