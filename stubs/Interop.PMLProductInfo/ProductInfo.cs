// Stand-in for the product's ProductInfo COM component (Interop.PMLProductInfo), which reads the
// installed product's database settings. This one reads Name=Value lines from the settings file
// that the environment variable PML_PRODUCTINFO names; see stubs/ProductInfo.ini.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Interop.PMLProductInfo
{
	public interface ProductInfo
	{
		string NOMConnectionString { get; }
		string IONConnectionString { get; }
		string SysLogConnectionString { get; }
		string NOMMachineName { get; }
		string NOMInitialCatalog { get; }
		string IONMachineName { get; }
		string IONInitialCatalog { get; }
		string SysLogMachineName { get; }
		string SYSLOGInitialCatalog { get; }
		string UserId { get; }
		string GetPassword(string key);
	}

	public class ProductInfoClass : ProductInfo
	{
		private Dictionary<string, string> settings = new Dictionary<string, string>();

		public ProductInfoClass()
		{
			foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("PML_PRODUCTINFO")))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
				{
					settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
				}
			}
		}

		public string NOMConnectionString { get { return Setting(); } }
		public string IONConnectionString { get { return Setting(); } }
		public string SysLogConnectionString { get { return Setting(); } }
		public string NOMMachineName { get { return Setting(); } }
		public string NOMInitialCatalog { get { return Setting(); } }
		public string IONMachineName { get { return Setting(); } }
		public string IONInitialCatalog { get { return Setting(); } }
		public string SysLogMachineName { get { return Setting(); } }
		public string SYSLOGInitialCatalog { get { return Setting(); } }
		public string UserId { get { return Setting(); } }

		// The password is stored as Base64 of its UTF-8 bytes XORed with the key's bytes.
		public string GetPassword(string key)
		{
			byte[] bytes = Convert.FromBase64String(Setting("Password"));
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= keyBytes[i % keyBytes.Length];
			}
			return Encoding.UTF8.GetString(bytes);
		}

		private string Setting([CallerMemberName] string name = null)
		{
			string value;
			settings.TryGetValue(name, out value);
			return value;
		}
	}
}
