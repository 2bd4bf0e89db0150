/*
 * Topmost, borderless restart confirmation that counts down once per second and confirms by itself
 * when the count reaches zero. The timer starts enabled from InitializeComponent, and each tick
 * lowers timeRemaining and rewrites the confirm button caption. Confirm, Cancel or Escape, and the
 * countdown each stop and dispose the timer before setting DialogResult and closing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BraveRen
{
    public class RestartPrompt : System.Windows.Forms.Form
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
        private PictureBox pictureBox4;
        private Timer timer1;
        private Label lblActionTitle;

        /// <summary>
        /// These are the ticks left before the dialog confirms by itself. Starting at 10, the first
        /// tick shows Restart(9), which matches the designer caption.
        /// </summary>
        Int32 timeRemaining = 10;
        public RestartPrompt()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timeRemaining--;

            btnConfirmAction.Text = "Restart(" + timeRemaining.ToString() + ")";
            // For example, after ten one-second ticks the value is 0, and the dialog closes with
            // OK as if Confirm were pressed.
            if (timeRemaining == 0)
            {
                timer1.Stop();
                timer1.Dispose();
                DialogResult = DialogResult.OK;
                
                this.Close();
            }
        }

        private void btnConfirmAction_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            timer1.Dispose();
            DialogResult = DialogResult.OK;

            this.Close();
        }

        private void btnCancelAction_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            timer1.Dispose();
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// Same drag handling for the title bar, icon and title label: capture is released and a
        /// caption press is sent to the form.
        /// </summary>
        private void RestartPrompt_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestartPrompt));
            this.pnlConfirmationDialogue = new Panel();
            this.panel14 = new Panel();
            this.lblConfirmationMsg = new Label();
            this.btnCancelAction = new Button();
            this.btnConfirmAction = new Button();
            this.panel17 = new Panel();
            this.panel18 = new Panel();
            this.lblActionTitle = new Label();
            this.pictureBox4 = new PictureBox();
            this.btnClose = new Button();
            this.timer1 = new Timer(this.components);
            this.pnlConfirmationDialogue.SuspendLayout();
            this.panel14.SuspendLayout();
            this.panel17.SuspendLayout();
            this.panel18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlConfirmationDialogue
            // 
            this.pnlConfirmationDialogue.BackColor = Color.Silver;
            this.pnlConfirmationDialogue.Controls.Add(this.panel14);
            this.pnlConfirmationDialogue.Dock = DockStyle.Fill;
            this.pnlConfirmationDialogue.Location = new Point(0, 0);
            this.pnlConfirmationDialogue.Name = "pnlConfirmationDialogue";
            this.pnlConfirmationDialogue.Padding = new Padding(1);
            this.pnlConfirmationDialogue.Size = new Size(475, 170);
            this.pnlConfirmationDialogue.TabIndex = 28;
            // 
            // panel14
            // 
            this.panel14.BackColor = Color.White;
            this.panel14.Controls.Add(this.lblConfirmationMsg);
            this.panel14.Controls.Add(this.btnCancelAction);
            this.panel14.Controls.Add(this.btnConfirmAction);
            this.panel14.Controls.Add(this.panel17);
            this.panel14.Dock = DockStyle.Fill;
            this.panel14.Location = new Point(1, 1);
            this.panel14.MaximumSize = new Size(473, 168);
            this.panel14.MinimumSize = new Size(473, 168);
            this.panel14.Name = "panel14";
            this.panel14.Padding = new Padding(1);
            this.panel14.Size = new Size(473, 168);
            this.panel14.TabIndex = 9;
            // 
            // lblConfirmationMsg
            // 
            this.lblConfirmationMsg.AutoEllipsis = true;
            this.lblConfirmationMsg.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.lblConfirmationMsg.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblConfirmationMsg.Location = new Point(9, 63);
            this.lblConfirmationMsg.Name = "lblConfirmationMsg";
            this.lblConfirmationMsg.Size = new Size(454, 53);
            this.lblConfirmationMsg.TabIndex = 7;
            this.lblConfirmationMsg.Text = "The ongoing session(s) will end and this computer will restart. Do you wante to proceed?";
            // 
            // btnCancelAction
            // 
            this.btnCancelAction.BackColor = Color.FromArgb(250, 254, 255);
            this.btnCancelAction.DialogResult = DialogResult.Cancel;
            this.btnCancelAction.FlatAppearance.MouseOverBackColor = Color.White;
            this.btnCancelAction.FlatStyle = FlatStyle.Flat;
            this.btnCancelAction.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnCancelAction.ForeColor = Color.FromArgb(70, 150, 206);
            this.btnCancelAction.Location = new Point(347, 126);
            this.btnCancelAction.Name = "btnCancelAction";
            this.btnCancelAction.Size = new Size(115, 30);
            this.btnCancelAction.TabIndex = 1;
            this.btnCancelAction.Text = "Cancel";
            this.btnCancelAction.UseVisualStyleBackColor = false;
            this.btnCancelAction.Click += new EventHandler(this.btnCancelAction_Click);
            // 
            // btnConfirmAction
            // 
            this.btnConfirmAction.BackColor = Color.FromArgb(0, 113, 188);
            this.btnConfirmAction.FlatAppearance.MouseOverBackColor = Color.FromArgb(20, 148, 206);
            this.btnConfirmAction.FlatStyle = FlatStyle.Flat;
            this.btnConfirmAction.Font = new Font("Segoe UI", 14F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnConfirmAction.ForeColor = SystemColors.Menu;
            this.btnConfirmAction.Location = new Point(227, 126);
            this.btnConfirmAction.Name = "btnConfirmAction";
            this.btnConfirmAction.Size = new Size(114, 30);
            this.btnConfirmAction.TabIndex = 0;
            this.btnConfirmAction.Text = "Restart(9)";
            this.btnConfirmAction.UseVisualStyleBackColor = false;
            this.btnConfirmAction.Click += new EventHandler(this.btnConfirmAction_Click);
            // 
            // panel17
            // 
            this.panel17.BackColor = Color.FromArgb(160, 182, 196);
            this.panel17.Controls.Add(this.panel18);
            this.panel17.Location = new Point(-1, -1);
            this.panel17.Name = "panel17";
            this.panel17.Padding = new Padding(1);
            this.panel17.Size = new Size(474, 37);
            this.panel17.TabIndex = 5;
            // 
            // panel18
            // 
            this.panel18.BackColor = Color.FromArgb(0, 113, 188);
            this.panel18.Controls.Add(this.lblActionTitle);
            this.panel18.Controls.Add(this.pictureBox4);
            this.panel18.Controls.Add(this.btnClose);
            this.panel18.Dock = DockStyle.Fill;
            this.panel18.ForeColor = Color.White;
            this.panel18.Location = new Point(1, 1);
            this.panel18.Name = "panel18";
            this.panel18.Size = new Size(472, 35);
            this.panel18.TabIndex = 4;
            this.panel18.MouseDown += new MouseEventHandler(this.RestartPrompt_MouseDown);
            // 
            // lblActionTitle
            // 
            this.lblActionTitle.AutoEllipsis = true;
            this.lblActionTitle.BackColor = Color.Transparent;
            this.lblActionTitle.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblActionTitle.ForeColor = Color.White;
            this.lblActionTitle.Location = new Point(37, 8);
            this.lblActionTitle.Name = "lblActionTitle";
            this.lblActionTitle.Size = new Size(176, 32);
            this.lblActionTitle.TabIndex = 14;
            this.lblActionTitle.Text = "Restart Computer";
            this.lblActionTitle.MouseDown += new MouseEventHandler(this.RestartPrompt_MouseDown);
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = Color.Transparent;
            this.pictureBox4.Image = global::BraveRen.Properties.Resources.baloon_icon;
            this.pictureBox4.Location = new Point(3, -5);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(28, 44);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 13;
            this.pictureBox4.TabStop = false;
            this.pictureBox4.MouseDown += new MouseEventHandler(this.RestartPrompt_MouseDown);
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
            this.btnClose.Location = new Point(435, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(38, 35);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "X";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // RestartPrompt
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancelAction;
            this.ClientSize = new Size(475, 170);
            this.Controls.Add(this.pnlConfirmationDialogue);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new Size(475, 170);
            this.MinimumSize = new Size(475, 170);
            this.Name = "RestartPrompt";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RestartPrompt";
            this.TopMost = true;
            this.pnlConfirmationDialogue.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.panel17.ResumeLayout(false);
            this.panel18.ResumeLayout(false);
            this.panel18.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
