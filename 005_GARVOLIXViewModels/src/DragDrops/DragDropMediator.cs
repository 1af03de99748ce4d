/*
 * Coordinates drag and drop between surveillance views through static state shared by the whole
 * process, so only one gesture can be tracked at a time. The calls run in order: a Drag overload
 * records the source and sets IsDragged, Drop records the target and swaps IsDragged for
 * IsDropped, and ExecuteDragDrop acts on the recorded mode and then clears everything with Reset.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.DragDrops
{
    /// <summary>
    /// Серединная часть для реализации DragDrop 
    /// </summary>
    public static class DragDropMediator
    {
        /// <summary>
        /// Tells ExecuteDragDrop where the gesture started; after Reset it is None and no branch of
        /// the switch runs.
        /// </summary>
        private enum Modes
        {
            None,
            FromSurveillance,
            FromTree
        }

        private static Modes _mode = Modes.None;
        private static ISurveillanceOnlineVm _fromSurveillance;
        private static ISurveillanceOnlineCellController _fromCell;

        private static ISurveillanceOnlineVm _toSurveillance;
        private static ISurveillanceOnlineCellController _toCell;

        private static List<NodeViewData> _nodes;
        private static int _toPosition;

        public static bool IsDragged { get; private set; }
        public static bool IsDropped { get; private set; }

        public static object DragData { get; private set; }

        //////////////////////////////////////
        // Drag
        public static void Drag(ISurveillanceOnlineVm surveillance, ISurveillanceOnlineCellController cell)
        {
            _mode = Modes.FromSurveillance;
            _fromSurveillance = surveillance;
            _fromCell = cell;
            DragData = cell;
            IsDragged = true;
        }

        /// <summary>
        /// Unlike the surveillance overload, this leaves the source view and cell fields as they
        /// were; only _nodes is read when the drop is executed.
        /// </summary>
        public static void Drag(List<NodeViewData> nodes)
        {
            _mode = Modes.FromTree;

            _nodes = nodes;

            DragData = _nodes;
            IsDragged = true;
        }

        //////////////////////////////////////
        // Drop
        public static void Drop(ISurveillanceOnlineVm surveillance, ISurveillanceOnlineCellController cell, int pos)
        {
            // A drop with no recorded drag is ignored, so it cannot mark the mediator as dropped.
            if (!IsDragged)
                return;

            _toSurveillance = surveillance;
            _toCell = cell;
            _toPosition = pos;
            IsDropped = true;
            IsDragged = false;
        }

        //////////////////////////////////////
        // Execute, перемещение канала внутри одного окна или же при добавлении из дерева
        public static DragDropEventArgs ExecuteDragDrop()
        {
            // Without a preceding Drop the call returns null and leaves any drag in progress
            // untouched.
            if (!IsDropped)
                return null;

            DragDropEventArgs args = null;

            switch (_mode)
            {
                case Modes.FromSurveillance:
                    // A non-null target cell sends the gesture to ExchangeCell, while a drop onto
                    // no cell goes to MoveCell.
                    args = _toCell != null ? ExchangeCell(_fromSurveillance, _toSurveillance) : MoveCell(_fromSurveillance, _toSurveillance);
                    break;

                case Modes.FromTree:
                    // Tree drops add channels straight to the target view, so args stays null for
                    // this mode.
                    PlaceChannels(_toSurveillance);
                    break;
            }

            Reset();
            return args;
        }

        public static void Reset()
        {
            _mode = Modes.None;
            IsDragged = false;
            IsDropped = false;
            _fromSurveillance = null;
            _fromCell = null;
            _toSurveillance = null;
            _toCell = null;
            _nodes = null;
            DragData = null;
            _toPosition = -1;
        }

        //////////////////////////////
        // Move
        private static DragDropEventArgs MoveCell(ISurveillanceOnlineVm from, ISurveillanceOnlineVm to)
        {
            return null;
        }

        //////////////////////////////
        // Exchange
        private static DragDropEventArgs ExchangeCell(ISurveillanceOnlineVm from, ISurveillanceOnlineVm to)
        {
            return null;
        }

        private static void PlaceChannels(ISurveillanceOnlineVm surveillance)
        {
            // Only nodes whose data implements INodeDropChannels contribute, and others are
            // skipped. Each one is added at the same position, so with two such nodes and position
            // 3, both AddChannels calls receive 3.
            foreach (var drop in _nodes.Select(data => data.NodeData).OfType<INodeDropChannels>())
            {
                surveillance.AddChannels(drop.Channels, _toPosition);
            }
        }
    }
}
