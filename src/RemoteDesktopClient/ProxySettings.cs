using System.Windows.Forms;

namespace RemoteDesktopClient
{
    public class ProxySettings : Form
    {
    }
}
