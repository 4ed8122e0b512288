using Infragistics.Win.Misc;

namespace DorsaTro.CommonGui.Util;


/// <summary>
/// Shows transient desktop alerts. Only the caption is corrected for bidirectional characters; the
/// message is shown as given.
/// </summary>
public sealed class Alerts
{
	//
	// Public members
	//
	public static void Show(string caption, string message)
	{
		// Due to a bug in the Infragistics installer, some Desktop Alerts don't have a close button.
		Infragistics.Win.Misc.Resources.Customizer.SetCustomizedString("UNREADABLE_RESOURCE_NAME_1", string.Empty);
		Infragistics.Win.Misc.Resources.Customizer.SetCustomizedString("UNREADABLE_RESOURCE_NAME_2", string.Empty);
		// The alert closes by itself after 10000 ms, i.e. 10 seconds.
		UltraDesktopAlert desktopAlert = new UltraDesktopAlert
			{
				AutoCloseDelay = 10000,
				TreatCaptionAsLink = Infragistics.Win.DefaultableBoolean.False,
				TreatFooterTextAsLink = Infragistics.Win.DefaultableBoolean.False,
				TreatTextAsLink = Infragistics.Win.DefaultableBoolean.False	// After upgrading Infragistics we default to TRUE, so explicitly setting here in case it's changed again.
			};

		desktopAlert.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
		// This runs after the alert is built, so the corrected caption is what gets shown.
		caption = DorsaTro.PELRETOInfragisticsControls.Utilities.CorrectForBiDirectionalCharacters(caption);
		desktopAlert.Show(caption, message);

	}

	public static void Show(string caption, string formatMessage, params object[] args)
	{
		// string.Format throws a FormatException if the placeholders don't match args.
		string message = string.Format(formatMessage, args);
		Show(caption, message);
	}
}
