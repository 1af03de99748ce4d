/*
 * Provides one shared store of tree images keyed by string. Icons are converted to bitmaps when
 * they are stored, so every stored value is a System.Drawing.Image whether it came from SetIcon or
 * SetImage.
 */
using GARVOLIX.Utils.Generics;

namespace GARVOLIX.ViewModels.Holders
{
    public class TreeImageHolder : GenericSimpleHolder<string, System.Drawing.Image>
    {
        public static readonly TreeImageHolder Instance = new TreeImageHolder();

        private TreeImageHolder() : base(false) { }

        public void SetIcon(string key, System.Drawing.Icon icon)
        {
            SetValue(key, icon.ToBitmap());
        }

        public void SetImage(string key, System.Drawing.Image image)
        {
            SetValue(key, image);
        }

        public System.Drawing.Image GetIcon(string key)
        {
            return GetValue(key);
        }
    }
}
