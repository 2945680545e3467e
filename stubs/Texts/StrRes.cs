// Stand-in for the hidden text holder StrRes (language keys and texts of the transfer classes); the
// real texts are not part of this source. Each member returns its own name, except those whose value
// the program itself shows: CLASS_FTP/CLASS_WEBCLIENT are the names of AsyncBase.ClassType (the
// comment on the AsyncBase constructor), PROTOCOL_HTTP/PROTOCOL_FTP the URL prefixes SetHost strips
// (its comment and the "://" it cuts at), ENCODING_GZip the gzip compression type its name states.
namespace TalroVel.Sync.Net
{
    internal static class StrRes
    {
        internal const string CLASS_FTP = "FTP";
        internal const string CLASS_WEBCLIENT = "HTTP";
        internal const string PROTOCOL_HTTP = "http://";
        internal const string PROTOCOL_FTP = "ftp://";
        internal const string ENCODING_GZip = "gzip";
        internal const string ENCODINGS_SUPPORTED = "ENCODINGS_SUPPORTED";
        internal const string PROTOCOL_SYNCNET = "PROTOCOL_SYNCNET";
        internal const string PROTOCOL_SYNCNET_COMPRESSED = "PROTOCOL_SYNCNET_COMPRESSED";
        internal const string STAGING_SUFFIX = "STAGING_SUFFIX";
        internal const string HTTP_URL_SUFFIX = "HTTP_URL_SUFFIX";
        internal const string ERROR_ARCHIVE_TRANSFERRED = "ERROR_ARCHIVE_TRANSFERRED";
        internal const string ERROR_CUSTOMER_NOT_FOUND = "ERROR_CUSTOMER_NOT_FOUND";
        internal const string ERROR_FILE_TRANSFER = "ERROR_FILE_TRANSFER";
        internal const string ERROR_FROM_BACKUP = "ERROR_FROM_BACKUP";
        internal const string ERROR_FTP_CONNECTION_CLOSED = "ERROR_FTP_CONNECTION_CLOSED";
        internal const string ERROR_FTP_CONNECTION_CLOSED_MT_SILENT = "ERROR_FTP_CONNECTION_CLOSED_MT_SILENT";
        internal const string ERROR_TRANSFER_ABORT_BY_USER = "ERROR_TRANSFER_ABORT_BY_USER";
        internal const string ERROR_TRYING_DOWNLOAD_FROM_BACKUP = "ERROR_TRYING_DOWNLOAD_FROM_BACKUP";
        internal const string READONLY_ABORT = "READONLY_ABORT";
        internal const string READONLY_CONFLICT = "READONLY_CONFLICT";
        internal const string READONLY_DELETE_OR_SKIP = "READONLY_DELETE_OR_SKIP";
        internal const string READONLY_DELETE_WITHOUT_SKIPPING = "READONLY_DELETE_WITHOUT_SKIPPING";
        internal const string READONLY_ERASE = "READONLY_ERASE";
        internal const string READONLY_OVERWRITE = "READONLY_OVERWRITE";
        internal const string READONLY_OVERWRITE_WITHOUT_SKIPPING = "READONLY_OVERWRITE_WITHOUT_SKIPPING";
        internal const string READONLY_SKIP = "READONLY_SKIP";
        internal const string READONLY_SKIP_OR_OVERWRITE = "READONLY_SKIP_OR_OVERWRITE";
        internal const string REFERENCE = "REFERENCE";
        internal const string TO_ADD_CUSTOMER_CALL_SUPPORT = "TO_ADD_CUSTOMER_CALL_SUPPORT";
    }
}
