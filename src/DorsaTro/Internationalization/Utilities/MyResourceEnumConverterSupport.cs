/*
 * Declares a delegate type for handlers taking ControlCanHaveHotKeyEventArgs, and an enum listing
 * seven hot-key format options.
 */
namespace DorsaTro.Internationalization.Utilities {
	using DorsaTro.Common.Dictionary;

	public delegate void ControlCanHaveHotKeyEventHandler(object sender, ControlCanHaveHotKeyEventArgs e);

	public enum HotKeyFormat {
		Culture,
		Embedded,
		SimpleEmbedded,
		BracketedSuffix,
		BracketedPrefix,
		BracketedSuffixEmbedded,
		BracketedPrefixEmbedded,
	}
}
