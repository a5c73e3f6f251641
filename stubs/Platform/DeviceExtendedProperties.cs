// Stand-in for the phone platform's Microsoft.Phone.Info.DeviceExtendedProperties: the values
// describe the machine this runs on.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Phone.Info
{
	public static class DeviceExtendedProperties
	{
		public static object GetValue(string propertyName)
		{
			switch (propertyName)
			{
				case "DeviceUniqueId":
					return SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				case "DeviceName":
					return Environment.MachineName;
				case "DeviceHardwareVersion":
					return Environment.OSVersion.Version.ToString();
				default:
					return null;
			}
		}
	}
}
