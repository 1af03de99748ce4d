using System;

namespace GARVOLIX.MarshalObjects.Marshal.Ptz
{
    /// <summary>
    /// Объект, содержащий параметры перемещения ptz-камеры на заданный threshold. 
    /// </summary>
    [Serializable]
    public class PtzParams
    {
        /// <summary>
        /// All values are plain ints stored unchanged, with no range checks, and the left/right or
        /// top/bottom order is not enforced.
        /// </summary>
        private PtzDirection _ptzDirectionParam;
        private int _leftFrameBorderX;
        private int _rightFrameBorderX;
        private int _topFrameBorderY;
        private int _bottomFrameBorderY;
        /// <summary>
        /// By the property comments, the X1/Y1 and X2/Y2 pairs give the scale-rectangle center in
        /// two frames: the WPF area, and relative to the screen-rectangle center.
        /// </summary>
        private int _wpfPointX1;
        private int _wpfPointY1;
        private int _wpfPointX2;
        private int _wpfPointY2;

        /// <summary>
        /// Enum-параметр направления minthreshold перемещения ptz-камеры
        /// </summary>
        public PtzDirection PtzDirectionParam
        {
            get { return _ptzDirectionParam; }
            set { _ptzDirectionParam = value; }
        }

        /// <summary>
        /// Крайняя левая граница области видимости ptz-камеры
        /// </summary>
        public int LeftFrameBorderX
        {
            get { return _leftFrameBorderX; }
            set { _leftFrameBorderX = value; }
        }

        /// <summary>
        /// Крайняя правая граница области видимости ptz-камеры
        /// </summary>
        public int RightFrameBorderX
        {
            get { return _rightFrameBorderX; }
            set { _rightFrameBorderX = value; }
        }

        /// <summary>
        /// Крайняя верхняя граница области видимости ptz-камеры
        /// </summary>
        public int TopFrameBorderY
        {
            get { return _topFrameBorderY; }
            set { _topFrameBorderY = value; }
        }

        /// <summary>
        /// Крайняя нижняя граница области видимости ptz-камеры
        /// </summary>
        public int BottomFrameBorderY
        {
            get { return _bottomFrameBorderY; }
            set { _bottomFrameBorderY = value; }
        }

        /// <summary>
        /// Абсцисса центра scale-прямоугольника в отмасштабированных пиксельных координатах относительно WPF
        /// </summary>
        public int WpfPointX1
        {
            get { return _wpfPointX1; }
            set { _wpfPointX1 = value; }
        }

        /// <summary>
        /// Ордината центра scale-прямоугольника в отмасштабированных пиксельных координатах относительно WPF
        /// </summary>
        public int WpfPointY1
        {
            get { return _wpfPointY1; }
            set { _wpfPointY1 = value; }
        }


        /// <summary>
        /// Абсцисса центра scale-прямоугольника в отмасштабированных пиксельных координатах WPf-области относительно центра screen-прямоугольника
        /// </summary>
        public int WpfPointX2
        {
            get { return _wpfPointX2; }
            set { _wpfPointX2 = value; }
        }

        /// <summary>
        /// Ордината центра scale-прямоугольника в отмасштабированных пиксельных координатах WPF-области относительно центра screen-прямоугольника
        /// </summary>
        public int WpfPointY2
        {
            get { return _wpfPointY2; }
            set { _wpfPointY2 = value; }
        }

        /// <summary>
        /// Only the direction is required. Every border and point defaults to 0, so a
        /// direction-only instance carries an all-zero frame and zero offsets. There is no
        /// parameterless constructor.
        /// </summary>
        public PtzParams(PtzDirection ptzDirection, int leftFrameBorderX = 0, int rightFrameBorderX = 0, int topFrameBorderY = 0, int bottomFrameBorderY = 0, int wpfPointX1 = 0, int wpfPointY1 = 0, int wpfPointX2 = 0, int wpfPointY2 = 0)
        {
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
