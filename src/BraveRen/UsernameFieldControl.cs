/*
 * Joins a caption label and a MyTextBox into one sign-in field whose properties pass straight
 * through to those two children. Pasted text is trimmed, and the box losing focus is raised again
 * as LostFocusEvent so a form can check the field when the user leaves it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraveRen
{
    /// <summary>
    /// One sign-in field: a caption that says what it takes and a text box, masked for a password.
    /// </summary>
    public class UsernameFieldControl : UserControl
    {
        public event EventHandler LostFocusEvent;

        private Label lblCaption;
        private MyTextBox txtValue;

        public UsernameFieldControl()
        {
            InitializeComponent();
        }

        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public bool UseSystemPasswordChar
        {
            get { return txtValue.UseSystemPasswordChar; }
            set { txtValue.UseSystemPasswordChar = value; }
        }

        /// <summary>
        /// Pasted text goes in with the whitespace around it trimmed.
        /// </summary>
        private void txtValue_Pasted(object sender, ClipboardEventArgs e)
        {
            txtValue.SelectedText = (e.ClipboardText ?? "").Trim();
        }

        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            // The sender becomes this control rather than the inner box; with no subscribers
            // nothing is raised.
            LostFocusEvent?.Invoke(this, e);
        }

        private void InitializeComponent()
        {
            this.lblCaption = new Label();
            this.txtValue = new MyTextBox();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.ForeColor = Color.FromArgb(64, 64, 64);
            this.lblCaption.Location = new Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new Size(80, 30);
            this.lblCaption.TabIndex = 1;
            this.lblCaption.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtValue
            // 
            this.txtValue.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtValue.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtValue.Location = new Point(80, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new Size(220, 25);
            this.txtValue.TabIndex = 0;
            this.txtValue.Pasted += new EventHandler<ClipboardEventArgs>(this.txtValue_Pasted);
            this.txtValue.LostFocus += new EventHandler(this.txtValue_LostFocus);
            // 
            // UsernameFieldControl
            // 
            this.BackColor = Color.White;
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblCaption);
            this.Name = "UsernameFieldControl";
            this.Size = new Size(300, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
