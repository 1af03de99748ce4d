/*
 * Gives a MarshalVendor subclass fixed values: Id 4, FileScheme "file.xm" and StreamScheme
 * "stream.xm".
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal
{
    [Serializable]
    public class MarshalVendorXm : MarshalVendor
    {
        #region Constructors

        public MarshalVendorXm()
        {
        }
        #endregion

        /// <summary>
        /// No fields are kept, so every instance returns these same constants.
        /// </summary>
        public override int Id
        {
            get { return 4; }
        }
        public override string FileScheme
        {
            get { return "file.xm"; }
        }
        public override string StreamScheme
        {
            get { return "stream.xm"; }
        }
    }
}
