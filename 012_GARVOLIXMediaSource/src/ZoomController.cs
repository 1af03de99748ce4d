/*
 * Turns wheel and drag input into a crop rectangle for IMediaSource.Zoom, where _originalViewport
 * is the whole frame and _viewport is the part shown. Each wheel step scales _viewport by 0.9
 * around the cursor, up to 22 steps. Drags shift the view, and FixViewport pulls it back inside
 * the frame. Wheel input does nothing until SetMediaSource supplies a source.
 */
using GARVOLIX.MediaSource.MediaSources;
using System;
using System.Windows;
using System.Windows.Forms;

namespace GARVOLIX.MediaSource
{
    public class ZoomController
    {
        /// <summary>
        /// For example, width 1920 zooms in to 1728, then to round(1555.2) = 1555; zooming out
        /// divides by this value instead.
        /// </summary>
        private const double ScaleStep = 0.9;
        /// <summary>
        /// 0.9^22 is about 0.098, so the deepest zoom shows roughly a tenth of each frame
        /// dimension.
        /// </summary>
        private const int MaxZoomStep = 22;
        private IMediaSource _mediaSource;
        private Int32Rect _zoomDragPoint;
        private int _zoomStep;
        private Int32Rect _originalViewport;
        private Int32Rect _viewport;
        private bool _isEnabled = true;

        public void SetMediaSource(IMediaSource mediaSource)
        {
            _mediaSource = mediaSource;
        }

        /// <summary>
        /// The rectangles are kept, and the next wheel event at step zero reads the frame size
        /// again.
        /// </summary>
        public void Reset()
        {
            _mediaSource = null;
            _zoomStep = 0;
            ResetDragPosition(0, 0);
        }

        public void Restore()
        {
            if (IsZoomed())
                Zoom(_viewport);
        }

        public bool IsZoomed()
        {
            return _zoomStep > 0;
        }

        /// <summary>
        /// Only the sign of delta counts, giving one step per call. For example, a cursor at 480 in
        /// a 960-pixel window gives a ratio of 0.5.
        /// </summary>
        public void OnWheel(int delta, int mouseX, int mouseY, System.Drawing.Size wndSize)
        {
            if (_mediaSource == null || !_isEnabled)
                return;

            // get the relative position of the mouse
            var mouseXratio = (double)mouseX / wndSize.Width;
            var mouseYratio = (double)mouseY / wndSize.Height;

            if (_zoomStep == 0)
            {
                _originalViewport.X = 0;
                _originalViewport.Y = 0;
                _originalViewport.Width = (int)_mediaSource.OriginalFrameSizeWidth;
                _originalViewport.Height = (int)_mediaSource.OriginalFrameSizeHeight;

                _viewport = _originalViewport;
            }

            if (delta > 0 && _zoomStep < MaxZoomStep)
            {
                _zoomStep++;
                var newWidth = (int)Math.Round(_viewport.Width * ScaleStep);
                var newHeight = (int)Math.Round(_viewport.Height * ScaleStep);
                PerformZoom(newWidth, newHeight, mouseXratio, mouseYratio);
            }
            if (delta < 0 && _zoomStep > 0)
            {
                _zoomStep--;
                var newWidth = (int)Math.Round(_viewport.Width / ScaleStep);
                var newHeight = (int)Math.Round(_viewport.Height / ScaleStep);
                PerformZoom(newWidth, newHeight, mouseXratio, mouseYratio);
            }

            // Snapping to the exact frame discards rounding drift left by repeatedly multiplying
            // and dividing by 0.9.
            if (_zoomStep == 0)
            {
                _viewport = _originalViewport;
                Zoom(_viewport);
            }
        }

        /// <summary>
        /// Sets the anchor for the next OnMouseMove delta; if it is not reset when a drag starts,
        /// the first move jumps.
        /// </summary>
        public void ResetDragPosition(int mouseX, int mouseY)
        {
            _zoomDragPoint.X = mouseX;
            _zoomDragPoint.Y = mouseY;
        }

        /// <summary>
        /// Returns true when the move was consumed. Mouse pixels move the viewport one-for-one in
        /// frame pixels, opposite to the drag.
        /// </summary>
        public bool OnMouseMove(int mouseX, int mouseY)
        {
            if (!IsZoomed() || !_isEnabled)
                return false;

            var deltaX = mouseX - _zoomDragPoint.X;
            var deltaY = mouseY - _zoomDragPoint.Y;

            _zoomDragPoint.X = mouseX;
            _zoomDragPoint.Y = mouseY;

            _viewport.X -= deltaX;
            _viewport.Y -= deltaY;

            // FixViewport returns true only when it changed nothing, so a clamped move updates
            // _viewport but is not sent to the source.
            if (FixViewport(ref _viewport, ref _originalViewport))
                Zoom(_viewport);

            return true;
        }

        /// <summary>
        /// Enabling only sets the flag; disabling also drops to step zero and sends the full frame.
        /// </summary>
        public void SetEnabled(bool isEnabled = true)
        {
            _isEnabled = isEnabled;

            if (isEnabled) return;
            _zoomStep = 0;
            _viewport = _originalViewport;
            Zoom(_viewport);
        }

        /// <summary>
        /// Scales both rectangles by the new size over the old frame size. For example, going from
        /// 1920 to 960 turns a 1728-wide view at X 96 into 864 at X 48. Zero sizes, or ratios
        /// within 1e-6 of 1, change nothing.
        /// </summary>
        public void UpdateViewport(int width, int height)
        {
            if (_originalViewport.Width == 0 || _originalViewport.Height == 0 ||
                width == 0 || height == 0)
                return;

            var xRatio = (float)width / _originalViewport.Width;
            var yRatio = (float)height / _originalViewport.Height;

            if (Math.Abs(xRatio - 1) < 0.000001 && Math.Abs(yRatio - 1) < 0.000001)
                return;

            _originalViewport.X = (int)Math.Round(_originalViewport.X * xRatio);
            _originalViewport.Width = (int)Math.Round(_originalViewport.Width * xRatio);

            _originalViewport.Y = (int)Math.Round(_originalViewport.Y * yRatio);
            _originalViewport.Height = (int)Math.Round(_originalViewport.Height * yRatio);

            _viewport.X = (int)Math.Round(_viewport.X * xRatio);
            _viewport.Width = (int)Math.Round(_viewport.Width * xRatio);

            _viewport.Y = (int)Math.Round(_viewport.Y * yRatio);
            _viewport.Height = (int)Math.Round(_viewport.Height * yRatio);
        }

        /// <summary>
        /// Maps the view into the new frame's units and finds the window point that would produce
        /// it. It then replays the old step count at that point, sleeping 25 ms per step, so 10
        /// steps block for about 250 ms.
        /// </summary>
        public void UpdateForNewStream(System.Drawing.Size size)
        {
            if (_mediaSource == null || !IsZoomed()) return;
            var oldZoomStep = _zoomStep;
            _zoomStep = 0;

            var srcWidth = (int)_mediaSource.OriginalFrameSizeWidth;
            var srcHeight = (int)_mediaSource.OriginalFrameSizeHeight;

            var xRatio = (float)srcWidth / _originalViewport.Width;
            var yRatio = (float)srcHeight / _originalViewport.Height;

            var scaleX = (int)(_viewport.X * xRatio);
            var scaleY = (int) (_viewport.Y * yRatio);

            var scaleWidth = (int) (_viewport.Width * xRatio);
            var scaleHeight = (int) (_viewport.Height * yRatio);

            var mouseX = GetMouseCoordinate(srcWidth, scaleWidth, scaleX, size.Width);
            var mouseY = GetMouseCoordinate(srcHeight, scaleHeight, scaleY, size.Height);
            var replayedSteps = 0;

            while (replayedSteps < oldZoomStep)
            {
                OnWheel(1, mouseX, mouseY, size);
                Restore();
                System.Threading.Thread.Sleep(25);
                replayedSteps++;
            }
        }

        /// <summary>
        /// Inverts PerformZoom's offset, which is (full - visible) x ratio. For a 960-pixel window
        /// this gives 96 x 960 / (1920 - 1728) = 480, with integer division truncating.
        /// </summary>
        private int GetMouseCoordinate(int viewportWidth, int newWidth, int scaleX, int wndWidth)
        {
            return (scaleX * wndWidth) / (viewportWidth - newWidth);
        }

        /// <summary>
        /// Shifts the origin by the size change times the cursor ratio, keeping the point under the
        /// cursor in place. For example, 1920 to 1728 at ratio 0.5 gives X 96, showing 96..1824.
        /// </summary>
        private void PerformZoom(int newWidth, int newHeight, double xRatio, double yRatio)
        {
            var deltaWidth = _viewport.Width - newWidth;
            var deltaHeight = _viewport.Height - newHeight;

            _viewport.Width = newWidth;
            _viewport.Height = newHeight;

            _viewport.X += (int)Math.Round(deltaWidth * xRatio);
            _viewport.Y += (int)Math.Round(deltaHeight * yRatio);

            FixViewport(ref _viewport, ref _originalViewport);
            Zoom(_viewport);
        }

        private void Zoom(Int32Rect r)
        {
            Zoom(r.X, r.Y, r.Width, r.Height);
        }

        private void Zoom(int x, int y, int width, int height)
        {
            if (_mediaSource == null)
                return;

           _mediaSource.Zoom(x, y, width, height);
        }

        /// <summary>
        /// Raises the origin to at least originalViewport's, then caps it so the far edge stays
        /// within that width and height. For example, a 1728-wide view at X 250 in a 1920-wide
        /// frame moves to X 192. Returns true when nothing changed.
        /// </summary>
        private bool FixViewport(ref Int32Rect viewport, ref Int32Rect originalViewport)
        {
            var oldViewport = viewport;

            viewport.X = Math.Max(viewport.X, originalViewport.X);
            viewport.Y = Math.Max(viewport.Y, originalViewport.Y);

            if (viewport.X + viewport.Width > originalViewport.Width)
                viewport.X = originalViewport.Width - viewport.Width;

            if (viewport.Y + viewport.Height > originalViewport.Height)
                viewport.Y = originalViewport.Height - viewport.Height;

            return oldViewport.Equals(viewport);
        }
    }
}
