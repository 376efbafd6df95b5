using System;
using System.Collections.Specialized;
using ValreNex.UserInterface.Database;

namespace ConnectionExample
{
	/// <summary>
	/// Shows the connection dialog and prints the chosen connection string and machine.
	/// Arguments: [ION_Network|ION_Data|ION_SystemLog] [machine name ...]
	/// </summary>
	public class Program
	{
		// the key with which stubs/ProductInfo.ini encrypts its password
		private const string Key = "PMLKey";

		[STAThread]
		public static void Main(string[] args)
		{
			ConnectionInfo connection = null;
			int first = 0;
			// A first argument counts as a schema only if it matches an enum name exactly,
			// case-sensitively; otherwise every argument, the first included, is taken as a
			// machine name.
			if (args.Length > 0 && Enum.IsDefined(typeof(ConnectionInfo.SchemaName), args[0]))
			{
				connection = new ConnectionInfo((ConnectionInfo.SchemaName)Enum.Parse(typeof(ConnectionInfo.SchemaName), args[0]));
				connection.CreateDefaultConnectionProperties(Key);
				first = 1;
			}

			StringCollection machineNames = new StringCollection();
			for (int i = first; i < args.Length; i++)
			{
				machineNames.Add(args[i]);
			}

			// A null connection makes the dialog start with the default connection of the
			// ION_Network schema.
			frmConnection form = new frmConnection(connection, Key, machineNames);
			form.ShowDialog();
			if (form.Canceled)
			{
				Console.WriteLine("Canceled");
			}
			else
			{
				Console.WriteLine(form.ConnectionInfo.GetConnectionString());
				Console.WriteLine(form.ConnectionInfo.MachineName);
			}
		}
	}
}
