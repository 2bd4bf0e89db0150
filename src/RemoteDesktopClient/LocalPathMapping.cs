/*
 * Edits the agent key's local_path value in a small dialog: the constructor loads it, and Save
 * writes it back. Cancel closes through its DialogResult without writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace RemoteDesktopClient
{
    /// <summary>
    /// Path settings: the folder path that the agent service uses, kept in the agent's key.
    /// </summary>
    public class LocalPathMapping : Form
    {
        private readonly RegistryKey _key;
        private Label lblPath;
        private TextBox txtPath;
        private Button btnSave;
        private Button btnCancel;

        public LocalPathMapping(RegistryKey key)
        {
            InitializeComponent();
            _key = key;
            // A missing value shows as an empty box.
            txtPath.Text = _key.GetValue("local_path", "").ToString();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The text is trimmed and saved even when empty.
            _key.SetValue("local_path", txtPath.Text.Trim());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblPath = new Label();
            this.txtPath = new TextBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPath
            // 
            this.lblPath.Location = new Point(12, 12);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new Size(340, 20);
            this.lblPath.Text = "Folder that the RemoteDesktop service uses:";
            // 
            // txtPath
            // 
            this.txtPath.Location = new Point(12, 36);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new Size(340, 23);
            this.txtPath.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(196, 72);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 28);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(277, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // LocalPathMapping
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(364, 112);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocalPathMapping";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Path Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
