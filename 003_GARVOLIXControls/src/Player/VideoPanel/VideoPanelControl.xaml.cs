/*
 * Hosts four video cells and keys them 0 to 3 in a dictionary, giving each cell a back-reference
 * to the panel. All four share one SyncPlayStrategy, which is installed on the command bar
 * commandPlayers. Synchronize routed events that bubble up from children reach the panel, which
 * passes their time to that bar. Dropped tree nodes are spread across free cells. The number-based
 * calls take 1-based cell numbers, and 0 is treated as 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GARVOLIX.Controls.Player.MainWindowMediator;
using GARVOLIX.Controls.Player.VideoPanel.CustomRoutedEventArgs;
using GARVOLIX.Controls.Utils;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using PlayerPlayStrategies = GARVOLIX.Controls.Player.VideoPanel.PlayStrategy;

namespace GARVOLIX.Controls.Player.VideoPanel
{
    public partial class VideoPanelControl : UserControl, IMainWindowControl, IVideoPanel, IDisposable
    {
        /// <summary>
        /// Keys 0 to 3 map to videoControl1 to videoControl4; every index-based method reads this
        /// map.
        /// </summary>
        private readonly Dictionary<int, IVideoControl> controls = new Dictionary<int, IVideoControl>(); 
        private IMainWindowMediator mediator;

        public VideoPanelControl()
        {
            InitializeComponent();
            
            // The back-references are set before the strategy is built, so each cell already knows
            // its panel when the strategy receives it.
            videoControl1.VideoPanel = this;
            videoControl2.VideoPanel = this;
            videoControl3.VideoPanel = this;
            videoControl4.VideoPanel = this;

            controls.Add(0, videoControl1);
            controls.Add(1, videoControl2);
            controls.Add(2, videoControl3);
            controls.Add(3, videoControl4);

            // A single strategy spans all four cells, so a command from the bar acts on every cell
            // together.
            PlayerPlayStrategies.IPlayStrategy strategy = new PlayerPlayStrategies.SyncPlayStrategy(controls.Values.ToList());
            
            commandPlayers.SetStrategy(strategy);
            this.AddHandler(VideoControl.MaximumSizeChangedEvent, new MaximumSizeEventHandler(VideoControl_MaximumSizeEvent));
            // The handler is registered on the panel, so it catches a SynchronizeTimeEvent raised
            // by any child control as the event bubbles up.
            this.AddHandler(CommandsControl.SynchronizeTimeEvent, new SynchronizeEventHandler(CommandsControl_SynchronizeTimeEvent));
        }

        private void VideoControl_MaximumSizeEvent(object sender, MaximumSizeRoutedEventArgs e)
        {
        }

        private void CommandsControl_SynchronizeTimeEvent(object sender, SynchronizeRoutedEventArgs e)
        {
            commandPlayers.ApplySynchronize(e.Time);
            // Marking the event handled stops it from bubbling past the panel once the bar has
            // applied the time.
            e.Handled = true;
        }

        #region IMainWindowControl

        public IMainWindowMediator Mediator
        {
            get { return mediator; }
            set
            {
                mediator = value;
            }
        }

        #endregion
        
        #region IVideoPanel Members

        /// <summary>
        /// A null list does nothing. With cellNumber 0 to 3 and a non-empty list, only nodes[0] is
        /// loaded, into that cell, and the remaining nodes are ignored. Any other key throws from
        /// the dictionary indexer. An empty list falls into the automatic branch, where both loops
        /// run zero times.
        /// </summary>
        public void DropNodes(List<NodeViewData> nodes, int cellNumber = -1)
        {
            if (nodes != null)
            {
                if (cellNumber > -1 && nodes.Count > 0)
                {
                    controls[cellNumber].AddFileVideo(nodes[0]);
                }
                else
                {
                    List<int> busyCells = new List<int>();
                    // j counts the enumeration position over controls.Values and is treated as the
                    // cell key.
                    int j = 0;
                    foreach (var control in controls.Values)
                    {
                        if (control.HasChannel)
                        {
                            busyCells.Add(j);
                        }
                        j++;
                    }
                    // Free cells are those without a channel, in ascending order; for example,
                    // busy cells {1,3} leave [0,2].
                    List<int> free = new List<int> { 0, 1, 2, 3 }.Except(busyCells).ToList();
                    if (nodes.Count > free.Count)
                    {
                        int remain = free.Count;
                        // Overflow appends i % 4 for each extra node, which can reuse busy cells.
                        // With free [0,2] and 5 nodes, i runs 0..2 and free becomes [0,2,0,1,2].
                        // Nodes 0 and 2 then go to cell 0, nodes 1 and 4 to cell 2, and node 3 to
                        // cell 1, with later loads following earlier ones in the same cell.
                        for (int i = 0; i < nodes.Count - remain; i++)
                        {
                            free.Add(i % 4);
                        }
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            controls[free[i]].AddFileVideo(nodes[i]);
                        }
                    }
                    else
                    {
                        // When there are enough free cells, node i takes the i-th free cell and
                        // any free cells left over stay untouched.
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            controls[free[i]].AddFileVideo(nodes[i]);
                        }
                    }
                }
            }
        }

        public List<IVideoControl> VideoControls
        {
            get
            {
                // A fresh list is built on each call, so changing the returned list does not
                // change the dictionary.
                return controls.Values.ToList();
            }
        }

        public void SetTimeVideo(int number, DateTime time)
        {
            // Numbers 0 and 1 both map to key 0, and 2 to 4 map to keys 1 to 3; for example, 3
            // becomes videoControl3. Negative numbers and numbers above 4 throw
            // NotImplementedException.
            if (number == 0) { number = 1; }
            number--;
            if (controls.ContainsKey(number))
            {
                IVideoControl control = controls[number];
                control.CurrentTimeVideo = time;
            }
            else
                throw new NotImplementedException();
        }

        public void AddFileVideo(int number, DateTime time, bool needSetPosition = false)
        {
            if (number == 0) { number = 1; }
            number--;
            if (controls.ContainsKey(number))
            {
                IVideoControl control = controls[number];
                // The cell receives the decremented 0-based number, not the caller's value; for
                // example, caller 2 reaches key 1 with number 1.
                control.AddFileVideo(number, time, needSetPosition);
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// The fields are called directly rather than through the dictionary; they are the same
        /// four cells.
        /// </summary>
        public void RefreshEvents()
        {
            videoControl1.RefreshEvents();
            videoControl2.RefreshEvents();
            videoControl3.RefreshEvents();
            videoControl4.RefreshEvents();
        }

        public void CloseAllRequest()
        {
            videoControl1.Close();
            videoControl2.Close();
            videoControl3.Close();
            videoControl4.Close();
        }

        #endregion

        private void VideoControl_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only the four cells are disposed; the mediator and the strategy are left as they are.
        /// </summary>
        public void Dispose()
        {
            videoControl1.Dispose();
            videoControl2.Dispose();
            videoControl3.Dispose();
            videoControl4.Dispose();
        }
    }
}
