/*
 * Extends an index entry with a league name and, where known, the customer and series it belongs
 * to. FileObject reads the customer and series to fill in its owner data, falling back to defaults
 * when they are null.
 */
using TalroVel.Sync.Customer;
using TalroVel.Sync.Series;
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Files
{
    public class SyncFileExt : SyncFile
    {
        internal string LeagueName = Vars.EmptyStr;
        internal CustomerInfo Customer = null;
        internal SeriesInfo Series = null;

        internal SyncFileExt(string leagueName, SyncFile syncFile)
        {
            LeagueName = leagueName.Trim();

            Name = syncFile.Name;
            Size = syncFile.Size;
            Timestamp = syncFile.Timestamp;
            Hash = syncFile.Hash;
        }

        /// <summary>
        /// In this constructor the league name comes from customer.LeagueName, so customer must not
        /// be null.
        /// </summary>
        internal SyncFileExt(string leagueName, SyncFile syncFile, CustomerInfo customer, SeriesInfo series)
        {
            Customer = customer;
            Series = series;

            LeagueName = Customer.LeagueName.Trim();

            Name = syncFile.Name;
            Size = syncFile.Size;
            Timestamp = syncFile.Timestamp;
            Hash = syncFile.Hash;
        }

        public override string ToString()
        {
            return string.Format("League={0} Name={1} Size={2} Timestamp={3} Hash={4}",
                LeagueName, Name, Size, Timestamp, Hash);
        }
    }
}
