/*
 * Base class for the data behind one tree node: subclasses must supply an icon key and a caption,
 * and the other presentation members default to values based on those two.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public abstract class NodeDataBase : ItemData, INodePresentationProvider
    {
        public abstract string NodeImageKey { get;  }


        public abstract string NodeCaption { get; }

        public virtual string NodeText { get { return null; } } // null

        public virtual string NodeImageKey2 { get { return null; } }

        /// <summary>
        /// The hint defaults to the caption and the expanded icon defaults to the normal icon, so
        /// overriding NodeCaption or NodeImageKey also changes these two unless they are overridden
        /// as well.
        /// </summary>
        public virtual string NodeHint { get { return NodeCaption; } }
     
        public virtual string ExpandNodeImageKey { get { return NodeImageKey; } }

        public virtual bool IsEnabled { get { return true; } }
    }
}
