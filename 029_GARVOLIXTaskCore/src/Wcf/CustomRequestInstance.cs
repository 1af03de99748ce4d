/*
 * Holds one process-wide CustomRequestBase. Only the first non-null assignment takes effect and
 * later ones are ignored, while reading the value before any assignment throws
 * ArgumentNullException.
 */
using System;

namespace GARVOLIX.Task.Core.Wcf
{
    public class CustomRequestInstance
    {
        private static CustomRequestBase _instance;

        public static CustomRequestBase Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new ArgumentNullException("instance");
                }
                return _instance;
            }
            set
            {
                if (_instance == null)
                {
                    _instance = value;
                }
            }
        }
    }
}
