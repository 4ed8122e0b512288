/*
 * Event data that carries a single file name.
 */
using System;

namespace DorsaTro.CommonGui {
  public class OpenSaveEventArgs : EventArgs {
    public readonly string Filename;

    public OpenSaveEventArgs(string filename) {
      this.Filename = filename;
    }
  }
}
