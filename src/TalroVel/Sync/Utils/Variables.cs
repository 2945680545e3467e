namespace TalroVel.Sync.Utils
{
    internal static class Variables
    {
        /// <summary>
        /// Name of the league in use, shown on the banner of the dialogs.
        /// </summary>
        public static string CURRENT_CUSTOMER
        {
            get { return Vars.CurrentCustomer.LeagueName; }
        }
    }
}
