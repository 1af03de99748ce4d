/*
 * Bitrate control modes: constant is 0 and variable is 1, each with a second spelling.
 */
namespace GARVOLIX.PluginCore.Results.Settings {
    public enum BitrateModes
    {
        CBR = 0,
        Cbr = CBR,
        VBR = 1,
        Vbr = VBR
    }
}
