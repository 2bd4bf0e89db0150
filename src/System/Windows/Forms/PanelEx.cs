using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class PanelTransparent : Panel
    {
        public PanelTransparent()
            : base()
        {
            // UserPaint with AllPaintingInWmPaint sends all drawing through OnPaint with no
            // separate background erase. There is no off-screen buffer: the fill is drawn over
            // what is already on screen.
            SetStyle(ControlStyles.UserPaint |
            ControlStyles.SupportsTransparentBackColor |
            ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // 0x20 is WS_EX_TRANSPARENT, so the window is painted after the siblings beneath
                // it and their pixels show through wherever OnPaint leaves them.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        /// <summary>
        /// The base Panel painting is skipped. Only a fill with BackColor is drawn, so a BackColor
        /// with alpha below 255 lets the controls underneath show through it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var b = new SolidBrush(this.BackColor))
            {
                e.Graphics.FillRectangle(b, this.ClientRectangle);
            }
        }
    }

    public class PanelEx : Panel
    {
        public PanelEx()
            : base()
        {
            // These are PanelTransparent's paint styles with double buffering and without the
            // transparent window style, so the normal Panel painting still runs, double-buffered.
            SetStyle(ControlStyles.UserPaint |
            ControlStyles.SupportsTransparentBackColor |
            ControlStyles.AllPaintingInWmPaint |
            ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
