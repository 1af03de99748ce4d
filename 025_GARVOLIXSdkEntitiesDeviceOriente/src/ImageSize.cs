/*
 * Immutable width and height pair for images that turns any non-positive dimension into a 0x0
 * value, which is what Invalid returns. Equality, hashing and the == and != operators all compare
 * only the two stored fields.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public struct ImageSize : IEquatable<ImageSize>
    {
        #region Константы

        private const Int32 InvalidWidth = 0;
        private const Int32 InvalidHeight = 0;

        #endregion

        #region Поля

        private readonly Int32 _width;
        private readonly Int32 _height;

        #endregion

        public override Boolean Equals(Object obj)
        {
            // Boxed values of other types fail the is test, while a boxed ImageSize is unboxed and
            // compared field by field.
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is ImageSize && Equals((ImageSize)obj);
        }

        public override Int32 GetHashCode()
        {
            // Multiplying the width by 397 before the XOR keeps swapped sizes apart: 2x3 gives
            // 794^3 = 793, while 3x2 gives 1191^2 = 1189.
            return _width*397 ^ _height;
        }

        #region Конструкторы

        public ImageSize(Int32 width, Int32 height)
        {
            // If either side is zero or negative, both become 0, so new ImageSize(640, -1) yields
            // 0x0, which equals Invalid.
            if (width <= 0 || height <= 0)
            {
                _width = 0;
                _height = 0;
                return;
            }
            _width = width;
            _height = height;
        }
        #endregion

        #region Свойства

        public Int32 Width
        {
            get { return _width; }
        }

        public Int32 Height
        {
            get { return _height; }
        }

        public static ImageSize Invalid
        {
            get { return new ImageSize(InvalidWidth, InvalidHeight); }
        }

        #endregion

        #region Методы

        public static Boolean operator ==(ImageSize imageSize1, ImageSize imageSize2)
        {
            return imageSize1.Equals(imageSize2);
        }

        public static Boolean operator !=(ImageSize imageSize1, ImageSize imageSize2)
        {
            return !(imageSize1 == imageSize2);
        }

        public Boolean Equals(ImageSize other)
        {
            return _width == other._width && _height == other._height;
        }

        public override String ToString()
        {
            return String.Format("{0}x{1}", Width, Height);
        }

        #endregion
    }
}
