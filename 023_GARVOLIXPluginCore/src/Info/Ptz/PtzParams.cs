/*
 * Mutable serializable set of PTZ command arguments: a direction plus two groups of integer
 * coordinates, the frame border edges and two corner points, each with a public getter and setter.
 * The constructor needs only a direction and defaults every coordinate to 0, so a plain
 * directional move can be built as new PtzParams(direction).
 */
namespace GARVOLIX.PluginCore.Info.Ptz
{
    using System;

    [Serializable]
    public class PtzParams
    {
        /// <summary>
        /// Nothing checks that left is less than right or top less than bottom, so any ordering is
        /// stored as given.
        /// </summary>
        private Enums.PtzDirection _ptzDirectionParam;
        private int _leftFrameBorderX;
        private int _rightFrameBorderX;
        private int _topFrameBorderY;
        private int _bottomFrameBorderY;
        /// <summary>
        /// In these point pairs X1/Y1 is the upper-left corner and X2/Y2 the lower-right, as the
        /// constructor docs state.
        /// </summary>
        private int _wpfPointX1;
        private int _wpfPointY1;
        private int _wpfPointX2;
        private int _wpfPointY2;

        /// <summary>
        /// Any value can be changed after construction, so one instance can be altered between
        /// uses.
        /// </summary>
        public Enums.PtzDirection PtzDirectionParam
        {
            get { return _ptzDirectionParam; }

            set { _ptzDirectionParam = value; }
        }

        public int LeftFrameBorderX
        {
            get { return _leftFrameBorderX; }

            set { _leftFrameBorderX = value; }
        }

        public int RightFrameBorderX
        {
            get { return _rightFrameBorderX; }

            set { _rightFrameBorderX = value; }
        }

        public int TopFrameBorderY
        {
            get { return _topFrameBorderY; }

            set { _topFrameBorderY = value; }
        }

        public int BottomFrameBorderY
        {
            get { return _bottomFrameBorderY; }

            set { _bottomFrameBorderY = value; }
        }

        public int WpfPointX1
        {
            get { return _wpfPointX1; }

            set { _wpfPointX1 = value; }
        }

        public int WpfPointY1
        {
            get { return _wpfPointY1; }

            set { _wpfPointY1 = value; }
        }

        public int WpfPointX2
        {
            get { return _wpfPointX2; }

            set { _wpfPointX2 = value; }
        }

        public int WpfPointY2
        {
            get { return _wpfPointY2; }

            set { _wpfPointY2 = value; }
        }

        /// <summary>
        /// PTZ параметры
        /// </summary>
        /// <param name="ptzDirection">Направление перемещения</param>
        /// <param name="leftFrameBorderX">Левая граница рамки Х</param>
        /// <param name="rightFrameBorderX">Правая граница рамки X</param>
        /// <param name="topFrameBorderY">Верхняя граница рамки Y</param>
        /// <param name="bottomFrameBorderY">Нижная граница рамки Y</param>
        /// <param name="wpfPointX1">X - Координата левой верхней точки</param>
        /// <param name="wpfPointY1">Y - Координата левой верхней точки</param>
        /// <param name="wpfPointX2">X - Координата правой нижней точки</param>
        /// <param name="wpfPointY2">Y - Координата правой нижней точки</param>
        public PtzParams(Enums.PtzDirection ptzDirection, int leftFrameBorderX = 0, int rightFrameBorderX = 0, int topFrameBorderY = 0, int bottomFrameBorderY = 0,
                            int wpfPointX1 = 0, int wpfPointY1 = 0, int wpfPointX2 = 0, int wpfPointY2 = 0)
        {
            // Each argument is copied straight into its field; for example, new PtzParams(d,
            // wpfPointX1: 10, wpfPointY2: 40) leaves all other coordinates at 0.
            _ptzDirectionParam = ptzDirection;
            _leftFrameBorderX = leftFrameBorderX;
            _rightFrameBorderX = rightFrameBorderX;
            _topFrameBorderY = topFrameBorderY;
            _bottomFrameBorderY = bottomFrameBorderY;
            _wpfPointX1 = wpfPointX1;
            _wpfPointY1 = wpfPointY1;
            _wpfPointX2 = wpfPointX2;
            _wpfPointY2 = wpfPointY2;
        }
    }
}
