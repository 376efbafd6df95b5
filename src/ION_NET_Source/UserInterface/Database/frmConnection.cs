/*
 * Dialog that edits a caller's ConnectionInfo in place, switching between the default connection
 * and custom data source, catalog and credentials, with an optional machine-name choice. On load,
 * Initialize creates a default ION_Network connection if none was passed, sets the radio buttons
 * and hides the machine controls when fewer than two names exist. Toggling a radio button runs
 * SetDefault, which clears or refills the text boxes. OK writes the choice into the same
 * ConnectionInfo object, and Cancel sets Canceled. Both buttons only hide the form, and every
 * close request is cancelled, so the form stays alive for the caller to read ConnectionInfo and
 * Canceled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;


namespace ValreNex.UserInterface.Database
{
	/// <summary>
	/// Dialog for choosing a default or custom database connection.
	/// </summary>
	public class frmConnection : System.Windows.Forms.Form
	{

		internal System.Windows.Forms.RadioButton rbCustom;
		internal System.Windows.Forms.RadioButton rbDefault;
		internal System.Windows.Forms.Button cmdCancel;
		internal System.Windows.Forms.Button cmdOk;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.TextBox txtPassword;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.TextBox txtUserId;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.TextBox txtDatabaseName;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.TextBox txtDataSource;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The connection being edited; OK writes into this object, and the ConnectionInfo property
		/// returns it.
		/// </summary>
		private ConnectionInfo m_connection;
		private string m_key;
		/// <summary>
		/// With zero or one names the combo is hidden; a single name is assigned to the connection
		/// without asking.
		/// </summary>
		private StringCollection m_machineNames;
		internal System.Windows.Forms.Label lblMachineName2;
		internal System.Windows.Forms.Label lblMachineName1;
		private System.Windows.Forms.ComboBox cboMachineName;
		internal System.Windows.Forms.Label label5;
		internal System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox cbUseIntegratedSecurity;

		/// <summary>
		/// Set only by Cancel and never reset; since OK and Cancel both just hide the form, callers
		/// use it to tell them apart.
		/// </summary>
		public bool Canceled = false;

		public frmConnection(ConnectionInfo connection, string key)
		{
			//Required for Windows Form Designer support
			InitializeComponent();
			m_key = key;
			m_connection = connection;

		}

		public frmConnection(ConnectionInfo connection, string key, StringCollection machineNames)
		{
			//Required for Windows Form Designer support
			InitializeComponent();
			m_key = key;
			m_connection = connection;
			m_machineNames = machineNames;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.rbDefault = new System.Windows.Forms.RadioButton();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOk = new System.Windows.Forms.Button();
            this.Label4 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.txtUserId = new System.Windows.Forms.TextBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.txtDatabaseName = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.txtDataSource = new System.Windows.Forms.TextBox();
            this.lblMachineName2 = new System.Windows.Forms.Label();
            this.cboMachineName = new System.Windows.Forms.ComboBox();
            this.lblMachineName1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbUseIntegratedSecurity = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // rbCustom
            // 
            this.rbCustom.Location = new System.Drawing.Point(15, 38);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(128, 24);
            this.rbCustom.TabIndex = 43;
            this.rbCustom.Text = "Custom Connection";
            this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
            // 
            // rbDefault
            // 
            this.rbDefault.Location = new System.Drawing.Point(15, 14);
            this.rbDefault.Name = "rbDefault";
            this.rbDefault.Size = new System.Drawing.Size(128, 24);
            this.rbDefault.TabIndex = 42;
            this.rbDefault.Text = "Default Connection";
            this.rbDefault.CheckedChanged += new System.EventHandler(this.rbDefault_CheckedChanged);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(231, 281);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(72, 24);
            this.cmdCancel.TabIndex = 41;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOk
            // 
            this.cmdOk.Location = new System.Drawing.Point(143, 281);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(72, 24);
            this.cmdOk.TabIndex = 40;
            this.cmdOk.Text = "&OK";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(8, 207);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(72, 23);
            this.Label4.TabIndex = 39;
            this.Label4.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(111, 207);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(192, 20);
            this.txtPassword.TabIndex = 38;
            this.txtPassword.Text = "txtPassword";
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(8, 175);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(72, 23);
            this.Label3.TabIndex = 37;
            this.Label3.Text = "User Id:";
            // 
            // txtUserId
            // 
            this.txtUserId.Location = new System.Drawing.Point(111, 175);
            this.txtUserId.Name = "txtUserId";
            this.txtUserId.Size = new System.Drawing.Size(192, 20);
            this.txtUserId.TabIndex = 36;
            this.txtUserId.Text = "txtUserId";
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(8, 110);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(72, 23);
            this.Label2.TabIndex = 35;
            this.Label2.Text = "Database:";
            // 
            // txtDatabaseName
            // 
            this.txtDatabaseName.Location = new System.Drawing.Point(111, 110);
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.Size = new System.Drawing.Size(192, 20);
            this.txtDatabaseName.TabIndex = 34;
            this.txtDatabaseName.Text = "txtDatabaseName";
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(8, 78);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(72, 23);
            this.Label1.TabIndex = 33;
            this.Label1.Text = "Data source:";
            // 
            // txtDataSource
            // 
            this.txtDataSource.Location = new System.Drawing.Point(111, 78);
            this.txtDataSource.Name = "txtDataSource";
            this.txtDataSource.Size = new System.Drawing.Size(192, 20);
            this.txtDataSource.TabIndex = 32;
            this.txtDataSource.Text = "txtDataSource";
            // 
            // lblMachineName2
            // 
            this.lblMachineName2.Location = new System.Drawing.Point(8, 249);
            this.lblMachineName2.Name = "lblMachineName2";
            this.lblMachineName2.Size = new System.Drawing.Size(88, 16);
            this.lblMachineName2.TabIndex = 44;
            this.lblMachineName2.Text = "Machine name:";
            // 
            // cboMachineName
            // 
            this.cboMachineName.Location = new System.Drawing.Point(111, 241);
            this.cboMachineName.Name = "cboMachineName";
            this.cboMachineName.Size = new System.Drawing.Size(192, 21);
            this.cboMachineName.TabIndex = 45;
            // 
            // lblMachineName1
            // 
            this.lblMachineName1.Location = new System.Drawing.Point(8, 233);
            this.lblMachineName1.Name = "lblMachineName1";
            this.lblMachineName1.Size = new System.Drawing.Size(88, 16);
            this.lblMachineName1.TabIndex = 46;
            this.lblMachineName1.Text = "Log Inserter";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 133);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 16);
            this.label5.TabIndex = 48;
            this.label5.Text = "Use Windows";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 149);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(88, 16);
            this.label6.TabIndex = 47;
            this.label6.Text = "Authentication:";
            // 
            // cbUseIntegratedSecurity
            // 
            this.cbUseIntegratedSecurity.AutoSize = true;
            this.cbUseIntegratedSecurity.Location = new System.Drawing.Point(111, 149);
            this.cbUseIntegratedSecurity.Name = "cbUseIntegratedSecurity";
            this.cbUseIntegratedSecurity.Size = new System.Drawing.Size(15, 14);
            this.cbUseIntegratedSecurity.TabIndex = 49;
            this.cbUseIntegratedSecurity.UseVisualStyleBackColor = true;
            this.cbUseIntegratedSecurity.CheckedChanged += new System.EventHandler(this.cbUseIntegratedSecurity_CheckedChanged);
            // 
            // frmConnection
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(312, 321);
            this.Controls.Add(this.cbUseIntegratedSecurity);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lblMachineName1);
            this.Controls.Add(this.cboMachineName);
            this.Controls.Add(this.lblMachineName2);
            this.Controls.Add(this.rbCustom);
            this.Controls.Add(this.rbDefault);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.txtUserId);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.txtDatabaseName);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.txtDataSource);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConnection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmConnection_Closing);
            this.Load += new System.EventHandler(this.frmConnection_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void frmConnection_Load(object sender, System.EventArgs e)
		{
			Initialize();
		}

		private void Initialize()
		{
			if (m_connection == null)
			{
				m_connection = new ConnectionInfo(ConnectionInfo.SchemaName.ION_Network);
				m_connection.CreateDefaultConnectionProperties(m_key);
			}
			// Setting Checked raises the CheckedChanged handlers, so SetDefault runs during these
			// lines and fills or clears the text boxes.
			rbDefault.Checked = m_connection.DefaultConnection;
			rbCustom.Checked = !rbDefault.Checked;


			if (m_machineNames == null || m_machineNames.Count < 2)
			{
				lblMachineName1.Visible = false;
				lblMachineName2.Visible = false;
				cboMachineName.Visible = false;
				// With two 16-pixel labels this removes 16 + 16 + 10 = 42 pixels, and the buttons
				// move up to the combo's top.
				int machineControlsHeight = lblMachineName1.Height + lblMachineName2.Height + 10;
				cmdOk.Top = cboMachineName.Top;
				cmdCancel.Top = cmdOk.Top;
				this.Height -= machineControlsHeight;

				if (m_machineNames != null && m_machineNames.Count > 0)
				{
					m_connection.MachineName = m_machineNames[0];
				}
			}
			else
			{
				foreach(String machine in m_machineNames)
				{
					cboMachineName.Items.Add(machine);
				}
				// Sorting happens after adding, so index 0 is the alphabetically first name, not
				// necessarily m_machineNames[0].
				cboMachineName.Sorted = true;
				cboMachineName.SelectedIndex = 0;

			}

			//set the custom properties if that button is selected
			if (!m_connection.DefaultConnection)
			{
				PopulateFormValues();
			}

		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			try
			{	
				// In the custom branch this false value makes GetConnectionString build from the
				// fields just copied.
				m_connection.DefaultConnection = rbDefault.Checked;

				if (rbDefault.Checked)
				{
					// Any exception here goes to the catch below, which shows it and skips Hide,
					// leaving the dialog open.
					m_connection.CreateDefaultConnectionProperties(m_key);
				}
				else
				{
					m_connection.DataSource = txtDataSource.Text;
					m_connection.InitialCatalog = txtDatabaseName.Text;
					m_connection.UserId = txtUserId.Text;
					m_connection.Password = txtPassword.Text;
					m_connection.UseIntegratedSecurity = cbUseIntegratedSecurity.Checked;
				}

				// Items exist only when Initialize filled the combo with two or more names;
				// otherwise MachineName keeps any value Initialize set.
				if (cboMachineName.Items.Count > 0)
				{
					m_connection.MachineName = cboMachineName.SelectedItem.ToString();
				}

				// Hide rather than Close, because the Closing handler cancels every close.
				Hide();
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Canceled = true;
			Hide();
		}


		/// <summary>
		/// Both radio handlers call this, so a switch can run it twice; it reads rbDefault.Checked
		/// rather than the sender.
		/// </summary>
		private void SetDefault()
		{

			if (rbDefault.Checked)
			{
				//a custom connection takes the default properties only on OK
				if (m_connection.DefaultConnection)
				{
					m_connection.CreateDefaultConnectionProperties(m_key);
				}
				txtDataSource.Enabled = false;
				txtDataSource.Text = "";
				txtDatabaseName.Enabled = false;
				txtDatabaseName.Text = "";
				txtUserId.Enabled = false;
				txtUserId.Text = "";
				txtPassword.Enabled = false;
				txtPassword.Text = "";
				cbUseIntegratedSecurity.Enabled = false;
				cbUseIntegratedSecurity.Checked = false;
			}
			else
			{
				PopulateFormValues();

				txtDataSource.Enabled = true;
				txtDatabaseName.Enabled = true;
				// The credential boxes stay disabled for integrated security until the checkbox
				// handler enables them on untick.
				if (!m_connection.UseIntegratedSecurity)
				{
					txtUserId.Enabled = true;
					txtPassword.Enabled = true;
				}
				cbUseIntegratedSecurity.Enabled = true;
			}
		}

		/// <summary>
		/// Setting the checkbox last fires its handler only if the value changes, which then clears
		/// or refills the credential boxes.
		/// </summary>
		private void PopulateFormValues()
		{
			txtDataSource.Text = m_connection.DataSource;
			txtDatabaseName.Text = m_connection.InitialCatalog;
			if (!m_connection.UseIntegratedSecurity)
			{
				txtUserId.Text = m_connection.UserId;
				txtPassword.Text = m_connection.Password;
			}
			cbUseIntegratedSecurity.Checked = m_connection.UseIntegratedSecurity;
		}

			private void rbDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				SetDefault();

			}
			catch(Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void rbCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				SetDefault();

			}
			catch(Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}		
		}

		private void frmConnection_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				//ignore the user clicking the close button on the form
				e.Cancel = true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public ConnectionInfo ConnectionInfo{get{ return m_connection;}}

		/// <summary>
		/// Unticking refills the boxes from m_connection, so anything typed before ticking is not
		/// restored.
		/// </summary>
		private void cbUseIntegratedSecurity_CheckedChanged(object sender, EventArgs e)
		{
			if (cbUseIntegratedSecurity.Checked)
			{
				txtUserId.Enabled = false;
				txtUserId.Text = "";
				txtPassword.Enabled = false;
				txtPassword.Text = "";
			}
			else
			{
				txtUserId.Enabled = true;
				txtUserId.Text = m_connection.UserId;
				txtPassword.Enabled = true;
				txtPassword.Text = m_connection.Password;
			}
		}

	}
}
