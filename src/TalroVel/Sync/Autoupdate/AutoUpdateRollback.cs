/*
 * Holds one rollback record as three strings named Original, Renamed and Operation, stored exactly
 * as passed to the constructor or setters, with no checks.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using TalroVel.Sync.Utils;
using System.Diagnostics.Eventing.Reader;

namespace TalroVel.Sync.Autoupdate
{
    public class AutoUpdateRollback
    {
        private string _renamed;
        private string _original;
        private string _operation;

        public string Operation { get { return _operation; } set { _operation = value; } }

        public string Original { get { return _original; } set { _original = value; } }

        public string Renamed { get { return _renamed; } set { _renamed = value; } }

        /// <summary>
        /// The arguments come in the order Original, Renamed, Operation, which differs from the
        /// field order.
        /// </summary>
        public AutoUpdateRollback(string Original, string Renamed, string Operation)
        {
           _original = Original;
           _renamed = Renamed;
           _operation = Operation;
        }
     }
}
