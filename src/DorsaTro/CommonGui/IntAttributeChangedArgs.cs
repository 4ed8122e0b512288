/*
 * Event data carrying the integer an IntAttribute reports after its editor changes.
 */
using System;

namespace DorsaTro.CommonGui {
  public class IntAttributeChangedArgs : EventArgs {
    public readonly int Value;

    public IntAttributeChangedArgs(int value) {
      this.Value = value;
    }
  }
}
