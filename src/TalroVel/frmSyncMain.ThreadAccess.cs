/*
 * Declares two delegate types in the partial form class: one reads a string by element and what,
 * and one writes a value by the same pair.
 */
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.XPath;
using System.Xml.Schema;
using Microsoft.Win32;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
namespace TalroVel
{
    public partial class frmSyncMain : Form
    {
        #region +++++++++++++++++++++++++ Thread start and access routines ++++++++++++++++++++++++++++++++++
        /// <summary>
        /// If called through Control.Invoke, its string result comes back as the object Invoke
        /// returns.
        /// </summary>
        delegate string DelegateReadFrmSyncMain(string element, string what);
        /// <summary>
        /// Returns nothing, and the value to write is its third argument.
        /// </summary>
        delegate void DelegateUpdateFrmSyncMain(string element, string what, string val);
      
        #endregion +++++++++++++++++++++++ END OF Thread start and access routines ++++++++++++++++++++++++++++++++++
        //======================================================================================================


    }
}
