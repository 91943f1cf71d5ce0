// Stands in for UnityEngine.SystemInfo: a device id, stable for this machine and user.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}
}
