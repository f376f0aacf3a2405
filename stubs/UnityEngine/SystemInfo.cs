// Stand-in for Unity's UnityEngine.SystemInfo: answers from this machine.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private static string deviceId;

		// A stable id for this machine and user (Unity hashes hardware ids the same way).
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return deviceId;
			}
		}

		public static string deviceModel
		{
			get { return Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")"; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}
}
