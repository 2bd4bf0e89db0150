using System.Windows.Forms;

namespace RemoteDesktopClient
{
    public class BeingAccessedNotification : Form
    {
    }
}
