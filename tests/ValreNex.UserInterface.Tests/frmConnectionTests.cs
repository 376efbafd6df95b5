/*
 * Tests drive frmConnection as a user would: Show builds and displays the form with a
 * ConnectionInfo and machine names, Find fetches child controls by name, and the test sets values
 * or clicks buttons, then checks what the form wrote back into the ConnectionInfo. The form field
 * is shared by these helpers and disposed after each test, so every test calls Show first. Edits
 * reach the ConnectionInfo only when cmdOk is clicked.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ValreNex.UserInterface.Database;

namespace ValreNex.UserInterface.Tests
{
	public class frmConnectionTests : IDisposable
	{
		private frmConnection form;

		public frmConnectionTests()
		{
			Environment.SetEnvironmentVariable("PML_PRODUCTINFO", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductInfo.ini"));
		}

		/// <summary>
		/// xUnit calls this after each test; it relies on Show having set form.
		/// </summary>
		public void Dispose()
		{
			form.Dispose();
		}

		private void Show(ConnectionInfo connection, params string[] machineNames)
		{
			StringCollection names = new StringCollection();
			names.AddRange(machineNames);
			// The key lets the form decode the default password when the default option is
			// applied.
			form = new frmConnection(connection, ConnectionInfoTests.Key, names);
			form.Show();
		}

		private Control Find(string name)
		{
			// The string indexer searches only the form's direct children and returns null when no
			// control has that name.
			return form.Controls[name];
		}

		/// <summary>
		/// PerformClick raises Click only when the button can be selected, that is, visible and
		/// enabled.
		/// </summary>
		private void Click(string name)
		{
			((Button)Find(name)).PerformClick();
		}

		[Fact]
		public void CustomConnectionIsShownAndEditedValuesAreWrittenBack()
		{
			ConnectionInfo connection = ConnectionInfoTests.Custom();
			Show(connection);
			Assert.True(((RadioButton)Find("rbCustom")).Checked);
			Assert.Equal(new[] { "HOST", "Catalog", "user", "secret" },
				new[] { Find("txtDataSource").Text, Find("txtDatabaseName").Text, Find("txtUserId").Text, Find("txtPassword").Text });

			Find("txtDataSource").Text = "OTHER";
			Find("txtPassword").Text = "changed";
			Click("cmdOk");

			Assert.False(form.Visible);
			// The form edits the passed object in place rather than returning a copy.
			Assert.Same(connection, form.ConnectionInfo);
			Assert.False(connection.DefaultConnection);
			Assert.Equal("Data Source=OTHER;Initial Catalog=Catalog;User Id=user;Password=changed", connection.GetConnectionString());
		}

		[Fact]
		public void ChoosingDefaultClearsTheFieldsAndGivesTheProductsDefault()
		{
			ConnectionInfo connection = ConnectionInfoTests.Custom();
			Show(connection);

			((RadioButton)Find("rbDefault")).Checked = true;
			foreach (string name in new[] { "txtDataSource", "txtDatabaseName", "txtUserId", "txtPassword" })
			{
				// Choosing the default empties and disables every field, but leaves the
				// ConnectionInfo untouched until OK.
				Assert.Equal("", Find(name).Text);
				Assert.False(Find(name).Enabled);
			}
			Assert.False(Find("cbUseIntegratedSecurity").Enabled);
			Assert.False(connection.DefaultConnection);

			((RadioButton)Find("rbCustom")).Checked = true;
			// Switching back to custom restores the values held before the default was chosen.
			Assert.Equal("HOST", Find("txtDataSource").Text);
			Assert.Equal("secret", Find("txtPassword").Text);

			((RadioButton)Find("rbDefault")).Checked = true;
			Click("cmdOk");
			// After OK the object carries the settings-file defaults, the same values
			// CreateDefaultConnectionProperties gives for ION_Data.
			Assert.True(connection.DefaultConnection);
			Assert.Equal("DATA-SERVER", connection.DataSource);
			Assert.Equal("ion$Data1", connection.Password);
			Assert.Equal("Data Source=DATA-SERVER;Initial Catalog=ION_Data;User Id=ion;Password=ion$Data1", connection.GetConnectionString());
		}

		[Fact]
		public void WindowsAuthenticationDisablesTheLoginAndUncheckingBringsItBack()
		{
			ConnectionInfo connection = ConnectionInfoTests.Custom();
			Show(connection);
			CheckBox useIntegratedSecurity = (CheckBox)Find("cbUseIntegratedSecurity");

			// Checking integrated security empties and disables the login boxes; unchecking
			// refills them with the earlier values.
			useIntegratedSecurity.Checked = true;
			Assert.False(Find("txtUserId").Enabled);
			Assert.Equal("", Find("txtUserId").Text);
			Assert.False(Find("txtPassword").Enabled);
			Assert.Equal("", Find("txtPassword").Text);

			useIntegratedSecurity.Checked = false;
			Assert.True(Find("txtUserId").Enabled);
			Assert.Equal("user", Find("txtUserId").Text);
			Assert.Equal("secret", Find("txtPassword").Text);

			useIntegratedSecurity.Checked = true;
			Click("cmdOk");
			Assert.Equal("Data Source=HOST;Initial Catalog=Catalog;Integrated Security=SSPI", connection.GetConnectionString());
		}

		[Fact]
		public void MachineNamesAreOfferedSortedAndTheChosenOneIsStored()
		{
			ConnectionInfo connection = ConnectionInfoTests.Custom();
			// Names are passed unsorted to show that the form orders them.
			Show(connection, "SERVER-B", "SERVER-C", "SERVER-A");
			ComboBox machineName = (ComboBox)Find("cboMachineName");

			Assert.True(machineName.Visible);
			Assert.Equal(new[] { "SERVER-A", "SERVER-B", "SERVER-C" }, machineName.Items.Cast<string>());
			// The first name after sorting is preselected; index 2 below is therefore SERVER-C.
			Assert.Equal("SERVER-A", machineName.SelectedItem);

			machineName.SelectedIndex = 2;
			Click("cmdOk");
			Assert.Equal("SERVER-C", connection.MachineName);
		}

		[Fact]
		public void OneMachineNameHidesTheMachineControls()
		{
			int designHeight;
			// The height is taken from a form built with the two-argument constructor and never
			// shown, as the reference for the shrink check.
			using (frmConnection unshown = new frmConnection(null, ConnectionInfoTests.Key))
			{
				designHeight = unshown.Height;
			}
			ConnectionInfo connection = ConnectionInfoTests.Custom();
			Show(connection, "SERVER-A");

			Assert.False(Find("cboMachineName").Visible);
			Assert.False(Find("lblMachineName1").Visible);
			// Hiding the machine controls also makes the form shorter than that reference height.
			Assert.True(form.Height < designHeight);
			Click("cmdOk");
			// The only name given is stored without the user choosing it.
			Assert.Equal("SERVER-A", connection.MachineName);
		}

		[Fact]
		public void CancelHidesTheDialogAndTheCloseBoxDoesNot()
		{
			Show(ConnectionInfoTests.Custom());

			// Close leaves the form visible and Canceled false; only cmdCancel sets Canceled and
			// hides it.
			form.Close();
			Assert.True(form.Visible);
			Assert.False(form.Canceled);

			Click("cmdCancel");
			Assert.True(form.Canceled);
			Assert.False(form.Visible);
		}

		[Fact]
		public void WithNoConnectionTheDefaultIsSelected()
		{
			// Without a ConnectionInfo the form creates its own, whose default connection, per the
			// expected string, is the ION_Network schema.
			Show(null);

			Assert.True(((RadioButton)Find("rbDefault")).Checked);
			Click("cmdOk");
			Assert.True(form.ConnectionInfo.DefaultConnection);
			Assert.Equal("Data Source=NETWORK-SERVER;Initial Catalog=ION_Network;Integrated Security=SSPI", form.ConnectionInfo.GetConnectionString());
		}
	}
}
