/*
 * Finds which cultures have localized string resources by scanning the DSEDictionary folder for
 * MyNamespace.Strings.<culture>.resources files, and stores the user's chosen culture in the
 * current user's registry. Both SupportedCultures overloads derive a culture name from each file
 * name and then filter it: one keeps names matching a known .NET culture, the other keeps cultures
 * whose resource sets contain a given name. The file loop runs under a shared lock. The
 * CurrentCulture property reads and writes one registry value and yields an empty string when it
 * is missing, unreadable or not a known culture name.
 */
namespace DorsaTro.Internationalization.Utilities {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms.Design;

	using DorsaTro.Common.Dictionary;

	using Microsoft.Win32;

	public static class CultureInformation {

		// The dictionary file path looks like MyNamespace.Strings.CUlTure.resources. Get that and return "CUltrue";
		private static string CultureNameFromDictionaryFileName(string fileName) {
			// Example: "MyNamespace.Strings.fr-FR.resources" loses its extension to become
			// "MyNamespace.Strings.fr-FR", and removing the prefix leaves "fr-FR".
			string culture = Path.GetFileNameWithoutExtension(fileName).Replace("MyNamespace.Strings.", "");
			// A leading dot left after removing the prefix is dropped, unless it is the only
			// character.
			if (culture.StartsWith(".") && (culture.Length > 1)) {
				culture = culture.Substring(1);
			}

			return culture;
		}

		/// <summary>
		/// This is a snapshot of all known cultures, taken once when the type is initialized;
		/// matches compare exact Name strings, so case matters.
		/// </summary>
		private static readonly List<CultureInfo> supported = CultureInfo.GetCultures(CultureTypes.AllCultures).ToList();

		private static bool IsSupportedCuture(string culture) {

			CultureNameMatcher cce = new CultureNameMatcher();
			cce.culture = culture;
			return supported.Find(cce.MatchesCulture) != null;
		}

		private static object lockObject = new object();

		/// <summary>
		/// Returns a list of supported culture codes.
		/// </summary> 
		public static List<CultureInfo> SupportedCultures() {
			List<CultureInfo> cultures = new List<CultureInfo>();

			List<CultureInfo> allCultures=CultureInfo.GetCultures(CultureTypes.AllCultures).ToList();

			string dictionaryPath=DSEDictionary.LocalizedDictionaryPath();
			string[] files=Directory.GetFiles(dictionaryPath, "MyNamespace.Strings.*.resources");
			lock (lockObject) {
				foreach (string fileName in files) {
					string culture=CultureNameFromDictionaryFileName(fileName);

					if (IsSupportedCuture(culture)) {
						CultureInfo cultureInfo = new CultureInfo(culture);
						cultures.Add(cultureInfo);
					}
				}
			}

			return cultures;
		}

		/// <summary>
		/// Returns a list of culture codes that a resource exists for.
		/// </summary> 
		public static List<string> SupportedCultures(string resourceName) {
			List<string> cultures = new List<string>();

			string dictionaryPath=DSEDictionary.LocalizedDictionaryPath();
			string[] files=Directory.GetFiles(dictionaryPath, "MyNamespace.Strings.*.resources");

			lock (lockObject) {
				foreach (string fileName in files) {
					string culture=CultureNameFromDictionaryFileName(fileName);

					// Is there a resource?
					if (DSEDictionary.ResourceSetNames(culture).Contains(resourceName)) {
						cultures.Add(culture);
					}
				}
			}

			return cultures;
		}

		public static string CurrentCulture {
			get {
				return CurrentCultureFromRegistry();
			}
			set {
				SetRegistryCurrentCulture(value);
			}
		}

		private static void SetRegistryCurrentCulture(string culture) {
			try {

				// The key is opened writable and created when missing; any registry error is
				// swallowed, so the value is then simply not saved.
				RegistryKey regKey = (Registry.CurrentUser.OpenSubKey("SOFTWARE\\VB and VBA Program Settings\\GalbeLix\\DSEFramework", true) ??
					Registry.CurrentUser.CreateSubKey("SOFTWARE\\VB and VBA Program Settings\\GalbeLix\\DSEFramework"));
				regKey.SetValue("CurrentCulture", culture);
			} catch {
			}
		}
		private static string CurrentCultureFromRegistry() {

			string culture = "";
			try {
				RegistryKey regKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\VB and VBA Program Settings\\GalbeLix\\DSEFramework");
				// A missing key throws when dereferenced and is caught; a missing value gives
				// null, which matches no culture; both cases return an empty string.
				string lang = regKey.GetValue("CurrentCulture") as string;
				culture = IsSupportedCuture(lang) ? lang : "";
			} catch {
			}
			return culture;
		}

		public static CultureInfo CreateNewCulture(string cultureName) {
			return new CultureInfo(cultureName);
		}

		/// <summary>
		/// Carries the name that the List.Find predicate compares against each CultureInfo.Name.
		/// </summary>
		private sealed class CultureNameMatcher {
			public string culture;
			internal bool MatchesCulture(CultureInfo c) {
				return c.Name == culture;
			}
		}
	}
}
