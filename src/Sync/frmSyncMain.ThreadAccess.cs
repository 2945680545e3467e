/*
 * Declares delegate signatures for reading and setting a form value, chosen by element and
 * property name.
 */
using System.Windows.Forms;

namespace Sync
{
    public partial class frmSyncMain : Form
    {
        delegate string DelegateReadFrmSyncMain(string element, string what);
        delegate void DelegateUpdateFrmSyncMain(string element, string what, string val);

    }

}
