using System.Windows.Forms;
using cyviRix.Prm.Client.Interfaces;

namespace cyviRix.Prm.Client.UI.BaseControls
{
    /// <summary>
    /// Base of the client's forms (missing product class, written from its callers).
    /// </summary>
    public class PrmForm : Form, IPrmForm
    {
    }
}
