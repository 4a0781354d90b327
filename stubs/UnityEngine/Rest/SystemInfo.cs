// Stands in for UnityEngine.SystemInfo and UnityEngine.SystemLanguage: facts about the machine the player runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Belarusian = 3,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		Spanish = 34,
		Ukrainian = 38,
		Unknown = 42
	}

	public static class SystemInfo
	{
		private static string uniqueIdentifier;

		// Stable for this machine: a SHA-1 of its machine id (or, failing that, its name), as hex, like Unity's
		// desktop players answer.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uniqueIdentifier == null)
				{
					string source = ReadFirstLine("/etc/machine-id") ?? Environment.MachineName;
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
					uniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return uniqueIdentifier;
			}
		}

		public static string deviceModel
		{
			get { return ReadFirstLine("/sys/class/dmi/id/product_name") ?? Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		private static string ReadFirstLine(string path)
		{
			try
			{
				if (!File.Exists(path))
					return null;
				string line = File.ReadAllText(path).Trim();
				return line.Length > 0 ? line : null;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
