/*
 * Covers the parent form with a semi-transparent black overlay and, once shown, opens a PromptForm
 * over it, passing the prompt's result on as its own DialogResult. The constructor copies the
 * parent's client size and screen position, so the overlay sits exactly over the parent's client
 * area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraveRen
{
    public class SignOutConfirmation : Form
    {
        #region Constructor

        private Form _parent;
        private readonly string title;
        private readonly string description;
        private readonly string okText;
        private readonly string cancelText;
        private System.ComponentModel.IContainer components = null;

        public SignOutConfirmation(Form parent, string title, string description, string OkText, string cancelText)
        {
            InitializeComponent();
            _parent = parent;
            this.title = title;
            this.description = description;
            this.okText = OkText;
            this.cancelText = cancelText;

            // The parent must be non-null here. These values replace the designer size, and
            // because StartPosition is Manual, the location is kept.
            Size = _parent.ClientSize;
            Location = _parent.PointToScreen(_parent.ClientRectangle.Location);
        }

        #endregion

        #region Events

        #region Form Events

        private void SignOutConfirmation_Shown(object sender, EventArgs e)
        {
            // Passing this as owner keeps the prompt above the overlay, and the using block
            // disposes the prompt before the overlay closes.
            using (PromptForm promptForm = new PromptForm(this.title, this.description, this.okText, this.cancelText))
            {
                DialogResult = promptForm.ShowDialog(this);
            }
            Close();
        }

        #endregion
        private void SignOutConfirmation_Load(object sender, EventArgs e)
        {

        }
        #endregion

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
            this.SuspendLayout();
            // 
            // SignOutConfirmation
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(490, 581);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SignOutConfirmation";
            this.Opacity = 0.8D;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "SignOutConfirmation";
            this.Load += new EventHandler(this.SignOutConfirmation_Load);
            this.Shown += new EventHandler(this.SignOutConfirmation_Shown);
            this.ResumeLayout(false);
        }
    }
}
