using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.WindowBase
{
    /// <summary>
    /// Resize grips around a borderless window: four edges and four corners. Pressing one hands
    /// the sizing over to Windows (WM_SYSCOMMAND SC_SIZE with the grip's direction).
    /// </summary>
    public class GarvolixWindowResize : IGarvolixWindowResize
    {
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_SIZE = 0xF000;
        private const double GripSize = 4;

        private enum ResizeDirection
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        private readonly Window _window;

        public GarvolixWindowResize(Window window)
        {
            _window = window;
        }

        public IEnumerable<Shape> Create()
        {
            yield return CreateGrip(ResizeDirection.Left, HorizontalAlignment.Left, VerticalAlignment.Stretch, Cursors.SizeWE);
            yield return CreateGrip(ResizeDirection.Right, HorizontalAlignment.Right, VerticalAlignment.Stretch, Cursors.SizeWE);
            yield return CreateGrip(ResizeDirection.Top, HorizontalAlignment.Stretch, VerticalAlignment.Top, Cursors.SizeNS);
            yield return CreateGrip(ResizeDirection.Bottom, HorizontalAlignment.Stretch, VerticalAlignment.Bottom, Cursors.SizeNS);
            yield return CreateGrip(ResizeDirection.TopLeft, HorizontalAlignment.Left, VerticalAlignment.Top, Cursors.SizeNWSE);
            yield return CreateGrip(ResizeDirection.BottomRight, HorizontalAlignment.Right, VerticalAlignment.Bottom, Cursors.SizeNWSE);
            yield return CreateGrip(ResizeDirection.TopRight, HorizontalAlignment.Right, VerticalAlignment.Top, Cursors.SizeNESW);
            yield return CreateGrip(ResizeDirection.BottomLeft, HorizontalAlignment.Left, VerticalAlignment.Bottom, Cursors.SizeNESW);
        }

        private Shape CreateGrip(ResizeDirection direction, HorizontalAlignment horizontal, VerticalAlignment vertical, Cursor cursor)
        {
            var grip = new Rectangle
            {
                Fill = Brushes.Transparent,
                HorizontalAlignment = horizontal,
                VerticalAlignment = vertical,
                Cursor = cursor
            };
            if (horizontal != HorizontalAlignment.Stretch)
            {
                grip.Width = GripSize;
            }
            if (vertical != VerticalAlignment.Stretch)
            {
                grip.Height = GripSize;
            }
            grip.MouseLeftButtonDown += (s, e) =>
            {
                if (_window.WindowState == WindowState.Normal && _window.ResizeMode != ResizeMode.NoResize)
                {
                    PInvoke.SendMessage(_window.GetWindowHandle(), WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)direction), IntPtr.Zero);
                }
            };
            return grip;
        }
    }
}
