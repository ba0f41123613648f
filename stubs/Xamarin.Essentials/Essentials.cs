// Stand-in for Xamarin.Essentials (MainThread, Preferences, AppInfo): MainThread hands work to
// Xamarin.Forms' main thread; Preferences are kept as key=value lines in
// $ZALRIDEX_PREFERENCES/preferences.txt (default: the user's local application data folder, sub-folder
// Zalridex), so they survive a restart; AppInfo prints and counts what was asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
	public static class MainThread
	{
		public static void BeginInvokeOnMainThread(Action action)
		{
			Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
		}
	}

	public static class Preferences
	{
		private static readonly object s_Lock = new object();

		/// <summary>The file the values are kept in.</summary>
		public static string FilePath
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable("ZALRIDEX_PREFERENCES");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalridex");
				return Path.Combine(folder, "preferences.txt");
			}
		}

		public static bool ContainsKey(string key)
		{
			lock (s_Lock)
				return Read().ContainsKey(key);
		}

		public static double Get(string key, double defaultValue)
		{
			lock (s_Lock)
				return Read().TryGetValue(key, out var value) ? double.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void Set(string key, double value)
		{
			lock (s_Lock)
			{
				var values = Read();
				values[key] = value.ToString("R", CultureInfo.InvariantCulture);
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllLines(FilePath, values.Select(v => v.Key + "=" + v.Value));
			}
		}

		private static Dictionary<string, string> Read()
		{
			var path = FilePath;
			var values = new Dictionary<string, string>();
			if (File.Exists(path))
			{
				foreach (var line in File.ReadAllLines(path))
				{
					var separator = line.IndexOf('=');
					if (separator > 0)
						values[line.Substring(0, separator)] = line.Substring(separator + 1);
				}
			}
			return values;
		}
	}

	public static class AppInfo
	{
		/// <summary>How often the settings page was asked for.</summary>
		public static int SettingsUIShown { get; private set; }

		public static void ShowSettingsUI()
		{
			SettingsUIShown++;
			Console.WriteLine("[AppInfo] the app's settings page was asked for");
		}
	}
}
