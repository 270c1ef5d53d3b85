using System;
using System.Diagnostics;
using System.Reflection;
using TalriZo.Settings;

namespace TalriZo.Utils
{
	public static class AppUtils
	{
		public const string WindowTitle = "AudioRelay (Legacy)";

		private static IAppSettings _settings;

		public static void Initialize(IAppSettings settings)
		{
			_settings = settings;
		}

		/// <summary>
		/// Get the Semantic Version of AudioRelay from the assembly
		/// </summary>
		/// <returns>string that represent Version</returns>
		public static string GetSemVer()
		{
			var version = Assembly.GetEntryAssembly().GetName().Version;
			return $"{version.Major}.{version.Minor}.{version.Build}";
		}

		/// <summary>
		/// Tests if <paramref name="semVer1"/> is equal or superior to <paramref name="semVer2"/>
		/// </summary>
		/// <param name="semVer1">format must be "Major.Minor.Build"</param>
		/// <param name="semVer2">format must be "Major.Minor.Build"</param>
		public static bool IsSemVerSuperiorOrEqualTo(string semVer1, string semVer2)
		{
			if (string.IsNullOrWhiteSpace(semVer1))
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(semVer1));
			if (string.IsNullOrWhiteSpace(semVer2))
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(semVer2));

			var arr1 = semVer1.Split('.');
			var arr2 = semVer2.Split('.');

			// Each string must split into exactly three parts.
			if (arr1.Length != 3)
				throw new ArgumentOutOfRangeException(nameof(arr1), $"SemVer needs to have 3 dots");
			if (arr2.Length != 3)
				throw new ArgumentOutOfRangeException(nameof(arr2), $"SemVer needs to have 3 dots");

			// Parts compare as numbers, not text, so "1.10.0" is superior to "1.9.0". The first
			// part that differs decides. A non-numeric part such as "0-beta" makes int.Parse
			// throw.
			for(int i = 0; i < 3; i++)
			{
				int v1 = int.Parse(arr1[i]);
				int v2 = int.Parse(arr2[i]);

				if (v1 != v2)
					return v1 > v2;
			}

			// All three parts are equal.
			return true;
		}

		/// <summary>
		/// /!\  Strictly inferior
		/// </summary>
		public static bool IsSemVerInferiorTo(string semVer1, string semVer2)
		{
			// Equal versions return false.
			return !IsSemVerSuperiorOrEqualTo(semVer1, semVer2);
		}

		/// <summary>
		/// Get the client Id from the AppSettings
		/// </summary>
		public static string GetClientId()
		{
			// The first call stores a new GUID, and later calls return that same id. Any failure,
			// including use before Initialize, returns null instead of throwing.
			try
			{
				string clientId = _settings.ClientId;
				if (string.IsNullOrWhiteSpace(clientId))
				{
					clientId = Guid.NewGuid().ToString();
					_settings.ClientId = clientId;
				}

				return clientId;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the path to the AudioRelay's process main module
		/// </summary>
		public static string GetCurrentProcessPath()
		{
			using (var process = Process.GetCurrentProcess())
			{
				ProcessModule main = process.MainModule;
				if(main == null)
					throw new InvalidOperationException("GetCurrentProcessPath failed, can't access the MainModule.");

				return main.FileName;
			}
		}
	}
}
