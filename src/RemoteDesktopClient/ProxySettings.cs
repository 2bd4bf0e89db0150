/*
 * Edits the proxy_address and proxy_port values in the agent's key. The constructor loads both
 * into the dialog, and Save writes both back as strings. Cancel closes without writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RemoteDesktopClient
{
    /// <summary>
    /// Proxy settings for the update check: the proxy's address and port, kept in the agent's key.
    /// An empty address means no proxy.
    /// </summary>
    public class ProxySettings : Form
    {
        private readonly RegistryKey _key;
        private Label lblAddress;
        private TextBox txtAddress;
        private Label lblPort;
        private NumericUpDown nudPort;
        private Button btnSave;
        private Button btnCancel;

        public ProxySettings(RegistryKey key)
        {
            InitializeComponent();
            _key = key;
            txtAddress.Text = _key.GetValue("proxy_address", "").ToString();
            int port;
            // The port is stored as text; a missing or unparseable value leaves the 8080 default.
            // A stored number outside 0–65535 makes this assignment throw.
            if (int.TryParse(_key.GetValue("proxy_port", "").ToString(), out port))
                nudPort.Value = port;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            _key.SetValue("proxy_address", txtAddress.Text.Trim());
            // Saved as a string, which the parse above reads back.
            _key.SetValue("proxy_port", nudPort.Value.ToString());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblAddress = new Label();
            this.txtAddress = new TextBox();
            this.lblPort = new Label();
            this.nudPort = new NumericUpDown();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAddress
            // 
            this.lblAddress.Location = new Point(12, 15);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new Size(70, 20);
            this.lblAddress.Text = "Address:";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new Point(85, 12);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new Size(267, 23);
            this.txtAddress.TabIndex = 0;
            // 
            // lblPort
            // 
            this.lblPort.Location = new Point(12, 46);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new Size(70, 20);
            this.lblPort.Text = "Port:";
            // 
            // nudPort
            // 
            this.nudPort.Location = new Point(85, 43);
            this.nudPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nudPort.Name = "nudPort";
            this.nudPort.Size = new Size(90, 23);
            this.nudPort.TabIndex = 1;
            this.nudPort.Value = new decimal(new int[] { 8080, 0, 0, 0 });
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(196, 80);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 28);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(277, 80);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // ProxySettings
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(364, 120);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.nudPort);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySettings";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Proxy Settings";
            ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
