/*
 * Declares two private delegate types on the main sync form: one that reads a string for an
 * element, one that writes one.
 */
namespace TalroVel.Sync {
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Microsoft.CSharp.RuntimeBinder;
    using TalroVel;
    using TalroVel.Sync.Cache;
    using TalroVel.Sync.Customers;
    using TalroVel.Sync.Dcs;
    using TalroVel.Sync.Game;
    using TalroVel.Sync.Log;
    using TalroVel.Sync.Resources;
    using TalroVel.Sync.Sync;
    using TalroVel.Sync.Utils;

    public partial class frmSyncMain : Form {
        private delegate string DelegateReadFrmSyncMain(string element, string what);

        /// <summary>
        /// Takes the element, the aspect to change and the new value.
        /// </summary>
        private delegate void DelegateUpdateFrmSyncMain(string element, string what, string val);
    }
}
