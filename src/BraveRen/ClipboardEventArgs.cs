/*
 * Carries the text read from the clipboard to handlers of a paste event.
 */
using System;

namespace BraveRen
{
    public class ClipboardEventArgs : EventArgs
    {
        public string ClipboardText { get; set; }
        public ClipboardEventArgs(string clipboardText)
        {
            ClipboardText = clipboardText;
        }
    }
}
