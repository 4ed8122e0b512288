/*
 * A shared draw filter that suppresses focus drawing on Infragistics elements. It asks only for
 * the before-focus phase and returns true there, which marks that phase as handled.
 */
using Infragistics.Win;

namespace DorsaTro.CommonGui {
  public class NoFocusElement : IUIElementDrawFilter {
    static NoFocusElement instance = new NoFocusElement();

    public static NoFocusElement Instance {
      get {
        return instance;
      }
    }

    #region IUIElementDrawFilter Members

    public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams) {
      return true;
    }

    public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams) {
      return DrawPhase.BeforeDrawFocus;
    }

    #endregion
  }
}
