namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Описывает параметры обрезания кадра
    /// </summary>
    internal struct ZoomInfo
    {
        public readonly int X;
        public readonly int Y;
        public readonly int Width;
        public readonly int Height;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="x"> координата левого верхнего угла</param>
        /// <param name="y"> координата левого верхнего угла</param>
        /// <param name="width"> ширина cобла</param>
        /// <param name="height"> высота cобла</param>
        public ZoomInfo(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool IsValid
        {
            // A zoom with zero or negative width or height is treated as invalid. X and Y are not
            // checked.
            get { return Width > 0 && Height > 0; }
        }
    }
}
