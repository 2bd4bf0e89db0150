/*
 * Borderless confirmation dialog with a custom title bar, whose title, message and button captions
 * the four-argument constructor sets. Confirm closes with OK, while Cancel, the X button and the
 * Escape key close with Cancel. Pressing on the title bar, icon or title label lets the user drag
 * the window, because the press is passed to Windows as if it were on a caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BraveRen
{
    public class PromptForm : System.Windows.Forms.Form
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private System.ComponentModel.IContainer components = null;
        private Panel pnlConfirmationDialogue;
        private Panel panel14;
        private Label lblConfirmationMsg;
        private Button btnCancelAction;
        private Button btnConfirmAction;
        private Panel panel17;
        private Panel panel18;
        private Button btnClose;
        private PictureBox pictureBox15;
        private Label lblActionTitle;

        #region Constructor
        public PromptForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The texts are applied after InitializeComponent, so they replace the designer defaults.
        /// </summary>
        public PromptForm(string title, string description, string OkText, string cancelText)
        {
            InitializeComponent();
            this.lblActionTitle.Text = title;
            this.lblConfirmationMsg.Text = description;
            this.btnConfirmAction.Text = OkText;
            this.btnCancelAction.Text = cancelText;
        }


        #endregion

        private void btnConfirmAction_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancelAction_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void PromptForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Mouse capture is released first, so the simulated caption press lets the system
                // run its own window-move loop.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlConfirmationDialogue = new Panel();
            this.panel14 = new Panel();
            this.lblConfirmationMsg = new Label();
            this.panel17 = new Panel();
            this.panel18 = new Panel();
            this.btnClose = new Button();
            this.pictureBox15 = new PictureBox();
            this.lblActionTitle = new Label();
            this.btnCancelAction = new Button();
            this.btnConfirmAction = new Button();
            this.pnlConfirmationDialogue.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlConfirmationDialogue
            // 
            this.pnlConfirmationDialogue.Anchor = AnchorStyles.None;
            this.pnlConfirmationDialogue.BackColor = Color.Silver;
            this.pnlConfirmationDialogue.Controls.Add(this.panel14);
            this.pnlConfirmationDialogue.Location = new Point(-1, -1);
            this.pnlConfirmationDialogue.Name = "pnlConfirmationDialogue";
            this.pnlConfirmationDialogue.Padding = new Padding(1);
            this.pnlConfirmationDialogue.Size = new Size(298, 187);
            this.pnlConfirmationDialogue.TabIndex = 28;
            // 
            // panel14
            // 
            this.panel14.BackColor = Color.White;
            this.panel14.Controls.Add(this.lblConfirmationMsg);
            this.panel14.Controls.Add(this.panel17);
            this.panel14.Dock = DockStyle.Fill;
            this.panel14.Location = new Point(1, 1);
            this.panel14.Name = "panel14";
            this.panel14.Padding = new Padding(1);
            this.panel14.Size = new Size(296, 185);
            this.panel14.TabIndex = 9;
            // 
            // lblConfirmationMsg
            // 
            this.lblConfirmationMsg.AutoEllipsis = true;
            this.lblConfirmationMsg.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.lblConfirmationMsg.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblConfirmationMsg.Location = new Point(11, 38);
            this.lblConfirmationMsg.Name = "lblConfirmationMsg";
            this.lblConfirmationMsg.Size = new Size(270, 135);
            this.lblConfirmationMsg.TabIndex = 7;
            this.lblConfirmationMsg.Text = "Are you sure you want to remove computer ";
            this.lblConfirmationMsg.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel17
            // 
            this.panel17.BackColor = Color.FromArgb(160, 182, 196);
            this.panel17.Controls.Add(this.panel18);
            this.panel17.Location = new Point(-1, -1);
            this.panel17.Name = "panel17";
            this.panel17.Padding = new Padding(1);
            this.panel17.Size = new Size(326, 36);
            this.panel17.TabIndex = 5;
            // 
            // panel18
            // 
            this.panel18.BackColor = Color.FromArgb(0, 113, 188);
            this.panel18.Controls.Add(this.btnClose);
            this.panel18.Controls.Add(this.pictureBox15);
            this.panel18.Controls.Add(this.lblActionTitle);
            this.panel18.Dock = DockStyle.Fill;
            this.panel18.Location = new Point(1, 1);
            this.panel18.Name = "panel18";
            this.panel18.Size = new Size(324, 34);
            this.panel18.TabIndex = 4;
            this.panel18.MouseDown += new MouseEventHandler(this.PromptForm_MouseDown);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.FromArgb(0, 113, 188);
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 192, 192);
            this.btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(232, 17, 35);
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = Color.White;
            this.btnClose.Location = new Point(259, -2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(34, 37);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "X";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnCancelAction_Click);
            // 
            // pictureBox15
            // 
            this.pictureBox15.Image = global::BraveRen.Properties.Resources.baloon_icon;
            this.pictureBox15.Location = new Point(6, -5);
            this.pictureBox15.Name = "pictureBox15";
            this.pictureBox15.Size = new Size(32, 46);
            this.pictureBox15.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox15.TabIndex = 11;
            this.pictureBox15.TabStop = false;
            this.pictureBox15.MouseDown += new MouseEventHandler(this.PromptForm_MouseDown);
            // 
            // lblActionTitle
            // 
            this.lblActionTitle.AutoEllipsis = true;
            this.lblActionTitle.BackColor = Color.Transparent;
            this.lblActionTitle.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblActionTitle.ForeColor = Color.White;
            this.lblActionTitle.Location = new Point(37, 9);
            this.lblActionTitle.Name = "lblActionTitle";
            this.lblActionTitle.Size = new Size(176, 32);
            this.lblActionTitle.TabIndex = 10;
            this.lblActionTitle.Text = "Remove Computer";
            this.lblActionTitle.MouseDown += new MouseEventHandler(this.PromptForm_MouseDown);
            // 
            // btnCancelAction
            // 
            this.btnCancelAction.BackColor = Color.FromArgb(250, 254, 255);
            this.btnCancelAction.DialogResult = DialogResult.Cancel;
            this.btnCancelAction.FlatAppearance.MouseOverBackColor = Color.White;
            this.btnCancelAction.FlatStyle = FlatStyle.Flat;
            this.btnCancelAction.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelAction.ForeColor = Color.FromArgb(70, 150, 206);
            this.btnCancelAction.Location = new Point(202, 201);
            this.btnCancelAction.Name = "btnCancelAction";
            this.btnCancelAction.Size = new Size(80, 28);
            this.btnCancelAction.TabIndex = 0;
            this.btnCancelAction.Text = "Cancel";
            this.btnCancelAction.UseVisualStyleBackColor = false;
            this.btnCancelAction.Click += new EventHandler(this.btnCancelAction_Click);
            // 
            // btnConfirmAction
            // 
            this.btnConfirmAction.BackColor = Color.FromArgb(0, 113, 188);
            this.btnConfirmAction.FlatAppearance.MouseOverBackColor = Color.FromArgb(20, 148, 206);
            this.btnConfirmAction.FlatStyle = FlatStyle.Flat;
            this.btnConfirmAction.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnConfirmAction.ForeColor = SystemColors.Menu;
            this.btnConfirmAction.Location = new Point(113, 201);
            this.btnConfirmAction.Name = "btnConfirmAction";
            this.btnConfirmAction.Size = new Size(80, 28);
            this.btnConfirmAction.TabIndex = 1;
            this.btnConfirmAction.Text = "Confirm";
            this.btnConfirmAction.UseVisualStyleBackColor = false;
            this.btnConfirmAction.Click += new EventHandler(this.btnConfirmAction_Click);
            // 
            // PromptForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancelAction;
            this.ClientSize = new Size(294, 239);
            this.Controls.Add(this.pnlConfirmationDialogue);
            this.Controls.Add(this.btnConfirmAction);
            this.Controls.Add(this.btnCancelAction);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PromptForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "PromptForm";
            this.pnlConfirmationDialogue.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
