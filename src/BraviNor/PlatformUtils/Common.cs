// Files that import only BraviNor name this namespace as PlatformUtils.X; a using directive does
// not bring in nested namespaces, so the short name is given to every file here.
global using PlatformUtils = BraviNor.PlatformUtils;

using System.Globalization;
using UnityEngine;

namespace BraviNor.PlatformUtils
{
	/// <summary>
	/// The device's locale, the app's version and its store page.
	/// </summary>
	public static class Common
	{
		public const string AppVersionString = "2.1.0";
		public const int AppVersionNumber = 210;

		/// <summary>
		/// The language of the system's culture, e.g. "en", "ru", "ja"; "en" when it names none.
		/// </summary>
		public static string GetDeviceShortLocale()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			return string.IsNullOrEmpty(culture.Name) ? "en" : culture.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// The system's culture, e.g. "en-US"; "en" when it names none.
		/// </summary>
		public static string GetDeviceLocale()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			return string.IsNullOrEmpty(culture.Name) ? "en" : culture.Name;
		}

		public static int GetAppVersionNumber()
		{
			return AppVersionNumber;
		}

		public static string GetAppVersionString()
		{
			return AppVersionString;
		}

		public static void OpenAppPageInStore(string uri)
		{
			Application.OpenURL(uri);
		}
	}
}
