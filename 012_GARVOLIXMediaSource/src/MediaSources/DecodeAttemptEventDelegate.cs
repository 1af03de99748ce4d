/*
 * Handler signature for decode-attempt events that takes and returns nothing.
 */
namespace GARVOLIX.MediaSource.MediaSources
{
    public delegate void DecodeAttemptEventDelegate();
}
