/*
 * Exception carrying the path of a raw file that was not found. The constructor stores only the
 * path and passes no message to the base Exception.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an exception fires when specified raw file not exits.
    /// </summary>
    public class RawFileNotExistException : Exception
    {
        /// <summary>
        /// Gets the specified file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="RawFileNotExistException"/> class.
        /// </summary>
        /// <param name="filePath">The specified file path.</param>
        public RawFileNotExistException(string filePath)
        {
            FilePath = filePath;
        }
    }
}
