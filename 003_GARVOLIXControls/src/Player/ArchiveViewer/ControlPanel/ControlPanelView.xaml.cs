/*
 * Code-behind for a playback control panel: it defines seven static routed commands (pause, play,
 * slower, faster, previous frame, next frame, go to position) and binds each to handlers on this
 * control. Every execution is forwarded to the IControlPanel that is cached from the DataContext.
 * Each Executed handler reads that cached field once and does nothing while it is still null. The
 * two speed commands also consult the controller's Speed to enable or disable themselves. Key and
 * edit-value handlers on the frame-interval and time editors move focus, trigger a position jump
 * on Enter and rewrite typed time text into a uniform form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance;

namespace GARVOLIX.Controls.Player.ArchiveViewer.ControlPanel
{
	/// <summary>
	/// Interaction logic for ControlPanelView.xaml
	/// </summary>
	public partial class ControlPanelView : UserControl, IControlPanelView
	{
		#region Commands declaration

        /// <summary>
        /// Public static accessor for the command object shared by every panel instance; each panel
        /// supplies its own handlers through its CommandBindings.
        /// </summary>
        public static RoutedUICommand PauseCommand { get { return _pauseCommand; } }

	    private static readonly RoutedUICommand _pauseCommand = new RoutedUICommand("Pause", "Pause", typeof(ControlPanelView));

        private void PauseCommand_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            // The field is copied to a local before the null check, and execution is skipped until
            // a DataContext implementing IControlPanel has been seen.
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.Pause();
            }
        }

        private void PauseCommand_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            // Pause is enabled even before a controller is attached; executing it then does
            // nothing.
            eventArgs.CanExecute = true;
        }

	    public static RoutedUICommand PlayCommand { get { return _playCommand; } }

	    private static readonly RoutedUICommand _playCommand = new RoutedUICommand("Play", "Play", typeof(ControlPanelView));
        private void PlayCommand_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.Play();
            }
        }

        private void PlayCommand_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }


        public static RoutedUICommand DecreaseSpeedCommand {get { return _decreaseSpeedCommand; }}

	    private static readonly RoutedUICommand _decreaseSpeedCommand = new RoutedUICommand("DecreaseSpeed", "DecreaseSpeed", typeof(ControlPanelView));
        private void DecreaseSpeed_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.DecreaseSpeed();
            }
        }

        private void DecreaseSpeed_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                // Slowing down is allowed only above 0.0625 (1/16): at Speed 0.125 the command is
                // enabled, at 0.0625 it is disabled. With no controller, CanExecute keeps its
                // default of false.
                eventArgs.CanExecute = controller.Speed > 0.0625;
            }
        }

        public static RoutedUICommand IncreaseSpeedCommand { get { return _increaseSpeedCommand; } }

	    private static readonly RoutedUICommand _increaseSpeedCommand = new RoutedUICommand("IncreaseSpeed", "IncreaseSpeed", typeof(ControlPanelView));
        private void IncreaseSpeed_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.IncreaseSpeed();
            }
        }

        private void IncreaseSpeed_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                // Speeding up is allowed only below 16, the upper counterpart of the 1/16 lower
                // bound: at 8 it is enabled, at 16 disabled. With no controller it stays disabled.
                eventArgs.CanExecute = controller.Speed < 16;
            }
        }

	    public static RoutedUICommand ShowPreviousFrameCommand { get { return _showPreviousFrameCommand; } }

	    private static readonly RoutedUICommand _showPreviousFrameCommand = new RoutedUICommand("ShowPreviousFrame", "ShowPreviousFrame",
	                                                                                                           typeof(ControlPanelView));
        private void ShowPreviousFrame_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.ShowPreviousFrame();
            }
        }

        private void ShowPreviousFrame_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        public static RoutedUICommand ShowNextFrameCommand { get { return _showNextFrameCommand; } }

	    private static readonly RoutedUICommand _showNextFrameCommand = new RoutedUICommand("ShowNextFrame", "ShowNextFrame", typeof(ControlPanelView));
        private void ShowNextFrame_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.ShowNextFrame();
            }
        }

        private void ShowNextFrame_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

        public static RoutedUICommand GotoPositionCommand { get { return _gotoPositionCommand; } }

	    private static readonly RoutedUICommand _gotoPositionCommand = new RoutedUICommand("GoToPosition", "GoToPosition", typeof(ControlPanelView));
        private void GotoPosition_OnExecuted(object sender, ExecutedRoutedEventArgs eventArgs)
        {
            var controller = _controlPanelVm;
            if (controller != null)
            {
                controller.GoToPosition();
            }
        }

        private void GotoPosition_OnCanExecute(object sender, CanExecuteRoutedEventArgs eventArgs)
        {
            eventArgs.CanExecute = true;
        }

	    #endregion

        #region Fields

        // Контроллер вида.
        private IControlPanel _controlPanelVm;

        #endregion

        #region Constructor and initializer

        public ControlPanelView()
        {
            InitializeComponent();
            // The bindings live in this control's CommandBindings, so the commands are handled
            // here when they are routed through this panel's element tree.
            InitializeCommandsBindings();
        	this.DataContextChanged += ControlPanelView_DataContextChanged;
        }

        void ControlPanelView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new DataContext that is null or not an IControlPanel leaves the previously
            // captured controller in place rather than clearing it.
            var cntrlPanel = e.NewValue as IControlPanel;
            if (cntrlPanel != null)
            {
                _controlPanelVm = cntrlPanel;
            }
        }

        private void InitializeCommandsBindings()
        {
            AddCommandBinding(_pauseCommand, PauseCommand_OnExecuted, PauseCommand_OnCanExecute);
            AddCommandBinding(_playCommand, PlayCommand_OnExecuted, PlayCommand_OnCanExecute);
            AddCommandBinding(_decreaseSpeedCommand, DecreaseSpeed_OnExecuted, DecreaseSpeed_OnCanExecute);
            AddCommandBinding(_increaseSpeedCommand, IncreaseSpeed_OnExecuted, IncreaseSpeed_OnCanExecute);
            AddCommandBinding(_showPreviousFrameCommand, ShowPreviousFrame_OnExecuted, ShowPreviousFrame_OnCanExecute);
            AddCommandBinding(_showNextFrameCommand, ShowNextFrame_OnExecuted, ShowNextFrame_OnCanExecute);
            AddCommandBinding(_gotoPositionCommand, GotoPosition_OnExecuted, GotoPosition_OnCanExecute);
        }

        #endregion

        #region Command binding helpers

        /// <summary>
        /// Pairs one command with its Executed and CanExecute handlers and registers the pair on
        /// this control.
        /// </summary>
        private void AddCommandBinding(ICommand command, ExecutedRoutedEventHandler executedRoutedEventHandler, CanExecuteRoutedEventHandler canExecuteRoutedEventHandler)
        {
            var pauseBinding = new CommandBinding(command, executedRoutedEventHandler, canExecuteRoutedEventHandler);
            CommandBindings.Add(pauseBinding);
        }

        #endregion

        private void FrameIntervalNumeric_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the frame-interval editor only moves keyboard focus to the next-frame
                // button; it does not execute any command.
                ShowNextFrameButton.Focus();
            }
        }

        private void TimeMaskedTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Focus moves off the time editor first, and then GoToPosition is called directly
                // on the controller rather than through GotoPositionCommand, so no CanExecute
                // handler is consulted.
                GoToPositionButton.Focus();

                var controller = _controlPanelVm;
                if (controller != null)
                {
                    controller.GoToPosition();
                }
            }
        }

        private void TimeMaskedTextBox_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A null edit value is ignored, and the text is left unchanged.
            if (e.NewValue != null)
            {
                DateTime datetime;
                TimeSpan result;
                // A value that parses as a DateTime contributes only its TimeOfDay, and the date
                // part is dropped; otherwise the value is parsed as a TimeSpan.
                if (DateTime.TryParse(e.NewValue.ToString(), out datetime))
                    result = datetime.TimeOfDay;
                else
                {
                    // If this parse also fails, TryParse leaves result at TimeSpan.Zero, so the
                    // text becomes 00:00:00.
                    TimeSpan.TryParse(e.NewValue.ToString(), out result);
                }

                // Written back in TimeSpan's constant format, so a typed 9:05 becomes 09:05:00.
                TimeMaskedTextBox.Text = result.ToString();
            }
        }
    }
}
