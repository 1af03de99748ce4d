/*
 * Saved player state: the Test text, plus Width and Height, which default to NaN.
 */
namespace GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer
{
    public class Memento
    {
        public string Test { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
    }
}
