/*
 * Intercepts paste messages in a text box and hands the clipboard text to subscribers instead of
 * inserting it.
 */
using System;
using System.Windows.Forms;

namespace BraveRen
{
    class MyTextBox : TextBox
    {
        public event EventHandler<ClipboardEventArgs> Pasted;
        private const Int32 WM_PASTE = 0x0302;
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PASTE)
            {
                var pasted = Pasted;
                if (pasted != null)
                {
                    pasted(this, new ClipboardEventArgs(Clipboard.GetText()));
                    // Returning here skips base handling, so the text is not inserted when any
                    // handler is attached.
                    return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
