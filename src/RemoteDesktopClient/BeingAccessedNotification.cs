/*
 * Builds the access notice as a 460×34 borderless form with a white centred label on a blue
 * background. The first access adds a line on turning access off.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RemoteDesktopClient
{
    /// <summary>
    /// A small always-on-top bar at the top of the screen that says who is accessing this computer.
    /// </summary>
    public class BeingAccessedNotification : Form
    {
        private Label lblMessage;

        public BeingAccessedNotification(string userName, bool firstAccess)
        {
            InitializeComponent();
            lblMessage.Text = userName + " is accessing this computer"
                + (firstAccess ? ". You can turn remote access off in RemoteDesktop Agent." : "");
            // The bar is centred horizontally at the top of the primary screen; a working area
            // 1920 wide gives x = (1920 − 460) / 2 = 730.
            Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Width) / 2, 0);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.ForeColor = Color.White;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // BeingAccessedNotification
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(0, 113, 188);
            this.ClientSize = new Size(460, 34);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "BeingAccessedNotification";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "RemoteDesktop";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
