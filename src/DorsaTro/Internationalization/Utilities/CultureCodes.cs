/*
 * Builds a map from every culture name .NET reports to its display name, once per process, ordered
 * by display name, and looks up a display name by culture code.
 */
namespace DorsaTro.Internationalization.Utilities {
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	public static class CultureCodes {

	    static CultureCodes() {
			Dictionary<string, string> locals = new Dictionary<string, string>();
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
			foreach (CultureInfo cultInfo in cultures) {
				locals.Add(cultInfo.Name, cultInfo.DisplayName);
			}
			Cultures = locals.OrderBy(o => o.Value).ToDictionary(c => c.Key, c => c.Value);
		}

		public static readonly Dictionary<string, string> Cultures;

		public static string Description(string cultureCode) {
			string description = "";
			// An unknown code gives an empty string rather than an exception.
			if (Cultures.ContainsKey(cultureCode)) {
				description = Cultures[cultureCode];
			}
			return description;
		}
	}
}
