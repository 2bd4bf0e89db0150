using System.Windows.Forms;

namespace RemoteDesktopClient
{
    public class LocalPathMapping : Form
    {
    }
}
