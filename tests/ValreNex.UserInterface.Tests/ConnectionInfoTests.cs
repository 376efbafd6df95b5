/*
 * Tests check how ConnectionInfo builds connection strings, from its own fields or from the
 * product's default settings. The constructor points PML_PRODUCTINFO at ProductInfo.ini beside the
 * test assembly, so ProductInfoClass reads fixed defaults whose server names, catalogs and
 * password the expected values below repeat. Custom builds an ION_Data connection with a SQL
 * login, which frmConnectionTests reuses as its starting state.
 */
using System;
using System.IO;
using Xunit;
using ValreNex.UserInterface.Database;

namespace ValreNex.UserInterface.Tests
{
	public class ConnectionInfoTests
	{
		// the key with which stubs/ProductInfo.ini encrypts its password
		public const string Key = "PMLKey";

		/// <summary>
		/// xUnit builds a new instance for each test, so this process-wide variable is set before
		/// every test runs.
		/// </summary>
		public ConnectionInfoTests()
		{
			Environment.SetEnvironmentVariable("PML_PRODUCTINFO", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductInfo.ini"));
		}

		internal static ConnectionInfo Custom()
		{
			ConnectionInfo connection = new ConnectionInfo(ConnectionInfo.SchemaName.ION_Data);
			connection.DataSource = "HOST";
			connection.InitialCatalog = "Catalog";
			connection.UserId = "user";
			connection.Password = "secret";
			return connection;
		}

		[Fact]
		public void CustomConnectionWithSqlLoginOrIntegratedSecurity()
		{
			ConnectionInfo connection = Custom();
			Assert.Equal("Data Source=HOST;Initial Catalog=Catalog;User Id=user;Password=secret", connection.GetConnectionString());

			// The User Id and Password fields still hold values, yet the string drops them once
			// integrated security is on.
			connection.UseIntegratedSecurity = true;
			Assert.Equal("Data Source=HOST;Initial Catalog=Catalog;Integrated Security=SSPI", connection.GetConnectionString());
		}

		[Theory]
		[InlineData(ConnectionInfo.SchemaName.ION_Network, "Data Source=NETWORK-SERVER;Initial Catalog=ION_Network;Integrated Security=SSPI")]
		[InlineData(ConnectionInfo.SchemaName.ION_Data, "Data Source=DATA-SERVER;Initial Catalog=ION_Data;User Id=ion;Password=ion$Data1")]
		[InlineData(ConnectionInfo.SchemaName.ION_SystemLog, "Data Source=LOG-SERVER;Initial Catalog=ION_SystemLog;Integrated Security=SSPI")]
		public void DefaultConnectionIsTheProductsStringWithoutProvider(ConnectionInfo.SchemaName schema, string expected)
		{
			ConnectionInfo connection = new ConnectionInfo(schema);
			// With DefaultConnection set, this DataSource is ignored: each expected string names
			// the server from the settings file, never HOST.
			connection.DataSource = "HOST";
			connection.DefaultConnection = true;

			// The expected data shows ION_Data using a SQL login while the network and system-log
			// schemas use SSPI.
			Assert.Equal(expected, connection.GetConnectionString());
		}

		[Theory]
		[InlineData(ConnectionInfo.SchemaName.ION_Network, "NETWORK-SERVER", "ION_Network", true)]
		[InlineData(ConnectionInfo.SchemaName.ION_Data, "DATA-SERVER", "ION_Data", false)]
		[InlineData(ConnectionInfo.SchemaName.ION_SystemLog, "LOG-SERVER", "ION_SystemLog", true)]
		public void CreateDefaultConnectionPropertiesFillsTheProductsDefaults(ConnectionInfo.SchemaName schema, string dataSource, string initialCatalog, bool integratedSecurity)
		{
			ConnectionInfo connection = new ConnectionInfo(schema);
			// The key is needed to decode the stored password, which then surfaces as "ion$Data1"
			// on every schema.
			connection.CreateDefaultConnectionProperties(Key);

			Assert.Equal(dataSource, connection.DataSource);
			Assert.Equal(initialCatalog, connection.InitialCatalog);
			Assert.Equal("ion", connection.UserId);
			Assert.Equal("ion$Data1", connection.Password);
			Assert.Equal(integratedSecurity, connection.UseIntegratedSecurity);
			Assert.True(connection.DefaultConnection);
		}

		[Fact]
		public void UnrecognizedSchemaThrows()
		{
			// C# allows casting 7 to the enum although no member has that value; both default
			// lookups must then throw exactly Exception, since Assert.Throws does not accept
			// subclasses.
			ConnectionInfo connection = new ConnectionInfo((ConnectionInfo.SchemaName)7);

			Assert.Throws<Exception>(() => connection.CreateDefaultConnectionProperties(Key));
			connection.DefaultConnection = true;
			Assert.Throws<Exception>(() => connection.GetConnectionString());
		}
	}
}
