/*
 * Event data that carries the path of the next file to play.
 */
using System;

namespace GARVOLIX.MediaSource.MediaSources.Args {
  public sealed class NextFileEventArgs : EventArgs {
    private readonly string _pathToFile;

    public NextFileEventArgs(string pathToFile) {
      _pathToFile = pathToFile;
    }

    public string PathToFile {
      get {
        return _pathToFile;
      }
    }
  }
}
