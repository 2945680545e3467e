// Stand-in for the hidden-string accessor N(id) of AsyncFTP2 (the texts of the FTP transfer); the
// real texts are not part of this source. N(id) returns "N" followed by the id.
namespace TalroVel.Sync.Net
{
    internal partial class AsyncFTP2
    {
        private static string N(int id) { return "N" + id; }
    }
}
