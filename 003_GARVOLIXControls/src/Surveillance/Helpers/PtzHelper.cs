/*
 * Turns a press-and-release pair into one PTZ move on the view model: Start begins a move in a
 * direction, and a Stop for that same direction ends it. A private state goes Released, StartMove,
 * Moving, StopMove and back to Released. Each view-model call runs on a Task, so callers return at
 * once. Both kinds of call go through PerformPtzMoveOperation, which locks on the view model, so a
 * stop waits for a start call that is still running. Dispose refuses further calls and sends a
 * stop if a move was begun.
 */
using System;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.ViewModels.Ptz;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public class PtzHelper:IDisposable
    {
        private enum PtzState { StartMove, Moving, StopMove, Released }

        private readonly IPtzVm _ptzVm;
        private PtzHelper.PtzState _state = PtzHelper.PtzState.Released;
        private PtzDirection _movingDirection;
        private bool _disposing;

        public PtzHelper(IPtzVm ptzVm)
        {
            _ptzVm = ptzVm;
        }

        public void Start(PtzDirection direction)
        {
            if (_disposing || _state != PtzState.Released) return;
            _state = PtzState.StartMove;
            _movingDirection = direction;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                PerformPtzMoveOperation(direction, true);
                // Only moves on to Moving if a Stop has not already switched the state while the
                // start call ran.
                if (_state == PtzState.StartMove)
                    _state = PtzState.Moving;
            });
        }

        public void Stop(PtzDirection direction)
        {
            // A release for another direction is ignored, e.g. Start(Left) then Stop(Right) leaves
            // the move running.
            if (_disposing || _state == PtzState.StopMove || _state == PtzState.Released || _movingDirection != direction) return;
            _state = PtzState.StopMove;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                      {
                                          PerformPtzMoveOperation(direction, false);
                                          _state = PtzState.Released;
                                      });
        }

        private void PerformPtzMoveOperation(PtzDirection direction, bool start)
        {
            lock (_ptzVm)
            {
                if (start)
                {
                    var ptzParams = new PtzParams(direction, 0, 0, 0, 0, 0, 0, 0, 0);
                    _ptzVm.PtzMoveOperationStart(ptzParams);
                }
                else
                    _ptzVm.PtzMoveOperationStop(direction);
            }
        }

        public void Dispose()
        {
            if (_disposing) return;
            _disposing = true;
            if (_state == PtzState.Moving || _state==PtzState.StartMove)
                System.Threading.Tasks.Task.Factory.StartNew(() =>PerformPtzMoveOperation(_movingDirection, false));
        }
    }
}
