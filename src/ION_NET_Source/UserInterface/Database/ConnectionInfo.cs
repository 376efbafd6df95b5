/*
 * Builds a connection string for one of three schemas, either from product-wide defaults read
 * through ProductInfo or from fields the caller sets. CreateDefaultConnectionProperties copies the
 * defaults for the chosen schema into the fields and marks the connection as default.
 * GetConnectionString then returns the ProductInfo string when DefaultConnection is set, or
 * assembles one from the fields. Either way, it removes any Provider entry before returning.
 */
using System;
using System.Text.RegularExpressions;
using Interop.PMLProductInfo;

namespace ValreNex.UserInterface.Database
{
	public class ConnectionInfo
	{
		/// <summary>
		/// The schema given to the constructor decides which set of ProductInfo values both
		/// GetConnectionString and CreateDefaultConnectionProperties read.
		/// </summary>
		public enum SchemaName
		{
			ION_Network,
			ION_Data,
			ION_SystemLog
		};

		private SchemaName schema;
		private string dataSource;
		private string initialCatalog;
		private string userId;
		private string password;
		private bool defaultConnection;
		private string machineName;
		private bool useIntegratedSecurity;

		public ConnectionInfo(SchemaName dbType)
		{
			schema = dbType;
		}
		public bool  DefaultConnection
		{
			get{ return defaultConnection;}
			set{ defaultConnection = value;}
		}

		public string DataSource
		{
			get{ return dataSource;}
			set{ dataSource = value;}
		}

		public string InitialCatalog
		{
			get{ return initialCatalog;}
			set{ initialCatalog = value;}
		}

		public string UserId
		{
			set{ userId = value;}
			get{ return userId;}
		}

		public string Password
		{
			set{ password = value;}
			get{ return password;}
		}

		public string MachineName
		{
			set{ machineName = value;}
			get{ return machineName;}
		}

		public bool UseIntegratedSecurity
		{
			set { useIntegratedSecurity = value; }
			get { return useIntegratedSecurity; }
		}

		/// <summary>
		/// Example of a custom string: DataSource "srv", catalog "db" and integrated security give
		/// "Data Source=srv;Initial Catalog=db;Integrated Security=SSPI".
		/// </summary>
		public string GetConnectionString()
		{
			string connString;
			if (DefaultConnection)
			{
				ProductInfo productInfo = new ProductInfoClass();

				switch(schema)
				{
					case SchemaName.ION_Network:
						connString = productInfo.NOMConnectionString;
						break;
					case SchemaName.ION_Data:
						connString = productInfo.IONConnectionString;
						break;
					case SchemaName.ION_SystemLog:
						connString = productInfo.SysLogConnectionString;
						break;
					default:
						throw new Exception("Unable to create default connection due to unrecognized schema");
				}
			}
			else
			{
				if (useIntegratedSecurity)
				{
					connString = "Data Source=" + dataSource + ";Initial Catalog=" + initialCatalog + 
						";Integrated Security=SSPI";
				}
				else
				{
					connString = "Data Source=" + dataSource + ";Initial Catalog=" + initialCatalog + 
						";User Id=" + userId + ";Password=" + password;
				}
			}

			// Removes a "Provider=...;" entry, with or without its trailing semicolon, so
			// "Provider=abc;Data Source=x" becomes "Data Source=x"; strings built from the fields
			// never contain one unless a field holds that text.
			connString = Regex.Replace(connString, "Provider=([^;]*);?", "");
			return connString;
		}

		/// <summary>
		/// Overwrites the schema's data source and catalog, plus the user id and the password from
		/// GetPassword(key), then marks the connection default.
		/// </summary>
		public void CreateDefaultConnectionProperties(string key)
		{
			ProductInfo productInfo = new ProductInfoClass();

			switch(schema)
			{
				case SchemaName.ION_Network:
					dataSource = productInfo.NOMMachineName;
					initialCatalog = productInfo.NOMInitialCatalog;
					break;
				case SchemaName.ION_Data:
					dataSource = productInfo.IONMachineName;
					initialCatalog = productInfo.IONInitialCatalog;
					break;
				case SchemaName.ION_SystemLog:
					dataSource = productInfo.SysLogMachineName;
					initialCatalog = productInfo.SYSLOGInitialCatalog;
					break;
				default:
					throw new Exception("Unable to create default connection due to unrecognized schema");
			}

			userId = productInfo.UserId;
			password = productInfo.GetPassword(key);
			defaultConnection = true;
			// Must come after defaultConnection is set, so the string read here is the ProductInfo
			// one; integrated security is inferred from its text rather than stored separately.
			useIntegratedSecurity = Regex.IsMatch(GetConnectionString(), "Integrated Security");
			
		}
	}
}
