/*
 * Sends HTTP GET requests for the sync client and turns the replies into strings, files and status
 * codes. GetUrlResponse returns the body as text and DownloadFile streams it to disk; both show
 * progress on an optional frmSyncMain form and turn a WebException into an error string instead of
 * throwing. GetResponseErrorCode, GetResponseErrorMessage and CheckUrlResponse read those strings
 * back into codes and messages. TryNextServer moves the global Vars.WebSync_Number to the next
 * domain in Vars.WebSync_Domains. buildUserAgent builds the User-Agent once and caches it in
 * static fields for every later request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Sync.Classes;
using Sync.Utils;
using Sync.Properties;
using Sync.Win32;

namespace Sync.Net
{
    class HttpAccess
    {
        /// <summary>
        /// Result of TryNextServer: OK when the response is not a server error, NEXT when another
        /// domain was selected, ABORT when every domain has failed.
        /// </summary>
        public enum HttpAccessResponse
        {
            ABORT,
            NEXT,
            OK
        }

        /// <summary>
        /// Apart from OK (0) and MalformedURL (1), the values match HTTP status numbers, so
        /// GetResponseErrorCode can cast the three digits of an "E"-prefixed reply straight to this
        /// enum.
        /// </summary>
        public enum HttpResponseCode
        {
            OK = 0,
            MalformedURL = 1,
            NoContent = 204,
            WrongPass = 401,
            Expired = 402,
            WrongUser = 403,
            NotActive = 404,
            Locked = 423
        };

        /// <summary>
        /// Parses the string with UriBuilder and hands the Uri to the overload below, with the same
        /// form and NoResult values.
        /// </summary>
        public static string GetUrlResponse(string url, frmSyncMain frmSync = null, bool NoResult = false )
        {
            UriBuilder builder = new UriBuilder(url);
            return GetUrlResponse(builder.Uri, frmSync, NoResult);
        }

        /// <summary>
        /// These fields are filled once by buildUserAgent and kept for the rest of the process.
        /// </summary>
        static string mOS;
        static string mMac;
        static string mMaschineName;
        /// <summary>
        /// Stays null or empty until buildUserAgent first runs; after that it is reused unchanged.
        /// </summary>
        public static string mUserAgent;

        /// <summary>
        /// Returns the UTF-8 decoded body, an "E"-prefixed code string for HTTP protocol errors, an
        /// error text for other WebExceptions, Resources.Abort if the user aborts, or null when
        /// NoResult is true. Exceptions that are not WebExceptions propagate to the caller.
        /// </summary>
        public static string GetUrlResponse(Uri uri, frmSyncMain frmSync = null, bool NoResult = false)
        {
            string responseString = null;

            // The timeout comes from the shared FTP setting in Vars, unlike DownloadFile, which
            // uses a fixed 10000 ms.
            int timeOut = Vars.FTP_Timeout;
            HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp(uri);
            request.Headers.Add(HttpRequestHeader.AcceptEncoding, ("Text/List"));  // fix for PHP up to 4.3.1 
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            string cRequestHost;
            cRequestHost = request.RequestUri.Host;

            // NoCacheNoStore makes every call go to the server, so repeated status queries never
            // get a cached reply.
            HttpRequestCachePolicy requestPolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            request.CachePolicy = requestPolicy;
            // ServicePointManager is process-wide, so this DNS refresh setting also applies to
            // every other request in the process.
            ServicePointManager.DnsRefreshTimeout = 0;
            request.KeepAlive = true;  //Need Keep-Alive for FileCopy
            request.AllowAutoRedirect = true;

            // The User-Agent is built lazily here, so the first request also pays for the MAC
            // lookup in GetCurrentMAC.
            buildUserAgent();
            request.UserAgent = mUserAgent;
            request.Timeout = timeOut;

            WebResponse response = null;
            DateTime StartTime = DateTime.Now;

            try
            {
                // NoResult is fire-and-forget: the request is started asynchronously and the
                // method goes on with response still null, so it returns null without waiting.
                if (NoResult)
                {
                    // The callback closes the response, or the error response, so the connection
                    // is released even though nobody reads the body.
                    request.BeginGetResponse(ar => { try { request.EndGetResponse(ar).Close(); } catch (WebException ex) { if (ex.Response != null) ex.Response.Close(); } }, null);
                }
                else { 
                    response = request.GetResponse();
                }
            }
            catch (WebException webEx)
            {
                // A failure is logged with the request path, WebException status and message
                // before it is turned into a return string.
                Vars.Log.Append(Resources.HttpAccess_GetUrlResponse_Error + request.Address.LocalPath + Resources.HttpAccess_GetUrlResponse_Status + webEx.Status.ToString() + Resources.HttpAccess_GetUrlResponse_Message + webEx.Message);
                if (response != null) response.Close();
                if (webEx.Response != null) webEx.Response.Close();
                // For a protocol error the result is "E" plus the text after the first '(' in the
                // message. For a message that contains "(401) ...", that gives "E401) ...", which
                // GetResponseErrorCode reads as WrongPass.
                if (webEx.Status == WebExceptionStatus.ProtocolError)  // Engange Server can send error Code via ProtocolError
                    return "E" + webEx.Message.Substring(webEx.Message.IndexOf('(') + 1); // cut to error Code
                else
                    return Resources.HttpAccess_GetUrlResponse_HTTPError + webEx.Status.ToString() + @"): " + webEx.Message;
            }
            // Only a synchronous call leaves a response here; the NoResult path skips reading and
            // logging.
            if (response != null)
            {
                Vars.Log.Append(Resources.HttpAccess_GetUrlResponse_Query + request.Address.LocalPath + Resources.HttpAccess_GetUrlResponse_Time + (DateTime.Now - StartTime).TotalSeconds.ToString(Resources._0_000_seconds));
                bool DomainWhitelisted = false;
                string cResponseHost;
                cResponseHost = response.ResponseUri.Host;
                // After a redirect the final host can differ from the requested one. It is only
                // accepted silently when some entry of WebSync_Domains contains "://host/".
                // Otherwise a cross-site note is logged, but the body is still read and returned.
                if (cResponseHost != cRequestHost)
                {
                    foreach (string Domain in Vars.WebSync_Domains)
                    {
                        if (Domain.Contains(@"://" + cResponseHost + @"/"))
                        {
                            DomainWhitelisted = true;
                            break;
                        }
                    }
                    if (!DomainWhitelisted)
                        Vars.Log.Append(Resources.HttpAccess_GetUrlResponse_CrossSite, Resources.HttpAccess_GetUrlResponse_Destination + response.ResponseUri.Scheme + @"://" + response.ResponseUri.Host + response.ResponseUri.AbsolutePath);
                }

                Stream receiveStream = response.GetResponseStream();
                // ContentLength is -1 when unknown. The header is then tried directly, and
                // anything not positive becomes 0, which turns off progress display.
                long FileSize = response.ContentLength;

                if (FileSize <= 0 && response.Headers[HttpResponseHeader.ContentLength] != null)
                    FileSize = long.Parse(response.Headers[HttpResponseHeader.ContentLength]);
                if (FileSize <= 0)
                    FileSize = 0;

                StreamReader Reader = new StreamReader(receiveStream, Encoding.UTF8);
                // The chunked loop with progress runs only when there is a form and a known size.
                // Otherwise the whole body is read at once.
                if (frmSync != null && FileSize > 0)
                {
                    DateTime TimerTemp = DateTime.Now;
                    DateTime TransferTemp = DateTime.Now;
                    // The form's overall progress value is saved here and put back after the
                    // download, because the bar is borrowed for this transfer.
                    int oldTotal = frmSync.progressTotal.Value;
                    frmSync.progressTotal.Value = 0;
                    frmSync.lblTotalSize.Text = Helper.FormatFilesize(FileSize);
                    frmSync.lblSizeRemaining.Text = "";

                    int ChunkSize = 65536;
                    // Smaller bodies get a buffer of exactly their size. For example, a 1000-byte
                    // reply reads in 1000-char blocks instead of 65536.
                    if (FileSize < ChunkSize)  ChunkSize = (int)FileSize;
                    StringBuilder sBuilder = new StringBuilder();
                    bool bAborted = false;
                    while (!Reader.EndOfStream)
                    {
                        char[] chunk = new char[ChunkSize];
                        int readCount = Reader.ReadBlock(chunk, 0, ChunkSize);
                        sBuilder.Append(chunk, 0, readCount);
                        // sBuilder counts decoded characters while FileSize counts bytes, so the
                        // ratio can go past 100. That is why each use below caps it with Math.Min.
                        double dPercentage = (sBuilder.Length * 100.0) / FileSize;
                        // The UI is refreshed at most every 100 ms, and only when the
                        // whole-percent value changes, which keeps DoEvents calls rare.
                        if ((DateTime.Now - TimerTemp).TotalMilliseconds >= 100)
                        {
                            TimerTemp = DateTime.Now;
                            if (frmSync.progressTotal.Value != (int)Math.Min(dPercentage, 100))
                            {
                                frmSync.progressTotal.Value = Math.Min((int)dPercentage, 100);
                                // Speed is the average since the transfer began, in characters per
                                // second: 2,000,000 chars after 4 s shows as 500,000 per second.
                                double dSpeed = ((double)sBuilder.Length / (DateTime.Now - TransferTemp).TotalSeconds);
                                frmSync.lblTransSpeed.Text = Helper.FormatFilesize((long)dSpeed);
                                frmSync.lblSizeRemaining.Text = Helper.FormatFilesize(FileSize - sBuilder.Length);
                                frmSync.lblSizeTransferred.Text = Helper.FormatFilesize(sBuilder.Length);
                                frmSync.lblTimeRemaining.Text = Helper.CalcTimeRemaining(TransferTemp, FileSize, sBuilder.Length);
                                // DoEvents lets the form repaint and react to input before
                                // Helper.CheckAbort is polled below.
                                Application.DoEvents();
                            }
                        }
                        // The abort check runs on every chunk, not only on UI refreshes.
                        if (Helper.CheckAbort(Resources.HttpAccess_GetUrlResponse_Download))
                        {
                            bAborted = true;
                            break;
                        }
                    }
                    responseString = sBuilder.ToString();
                    // The labels and the saved progress value are restored before the abort check,
                    // so the form is reset on both exits.
                    frmSync.progressTotal.Value = oldTotal;
                    frmSync.lblTotalSize.Text = "";
                    frmSync.lblTransSpeed.Text = "";
                    frmSync.lblSizeRemaining.Text = "";
                    frmSync.lblSizeTransferred.Text = "";
                    frmSync.lblTimeRemaining.Text = "";
                    if (bAborted)
                    {
                        // On abort the partial text is dropped and Resources.Abort is returned in
                        // its place.
                        Reader.Close();
                        response.Close();
                        return Resources.Abort;
                    }
                }
                else
                {
                    responseString = Reader.ReadToEnd();
                }
                Reader.Close();
                Reader.Dispose();
                receiveStream.Close();
                receiveStream.Dispose();
            }
            if (response != null)
            {
                // The summary log gives the size in characters, the total time since the request
                // began, and the average rate.
                Vars.Log.Append(Resources.HttpAccess_GetUrlResponse_Recieved + Helper.FormatFilesize(responseString.Length) + Resources.HttpAccess_GetUrlResponse_Duration + (DateTime.Now - StartTime).TotalSeconds.ToString(Resources._0_000_seconds) + Resources._Speed + Helper.FormatFilesize((long)Math.Ceiling(responseString.Length / (DateTime.Now - StartTime).TotalSeconds)) + Resources.HttpAccess_GetUrlResponse_Sec);
                response.Close();
            }
            return responseString;
        }

        /// <summary>
        /// Streams the response body to targetFilename, which FileMode.Create replaces if it
        /// exists. Returns Resources.HttpAccess_DownloadFile_OK, Resources.Abort, or the same error
        /// strings as GetUrlResponse. Exceptions raised while copying are rethrown after the
        /// streams are closed.
        /// </summary>
        public static string DownloadFile(Uri uri, string targetFilename, frmSyncMain frmSync = null)
        {
            // A fixed 10 s timeout, independent of Vars.FTP_Timeout.
            int timeOut = 10000;

            HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp(uri);
            request.Headers.Add(HttpRequestHeader.AcceptEncoding, ("Text/List"));  // fix for PHP up to 4.3.1 
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            HttpRequestCachePolicy requestPolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            request.CachePolicy = requestPolicy;
            ServicePointManager.DnsRefreshTimeout = 0;
            // Keep-alive is off here, so the connection is not kept open after the download.
            request.KeepAlive = false;
            request.AllowAutoRedirect = true;

            buildUserAgent();
            request.UserAgent = mUserAgent;
            request.Timeout = timeOut;

            WebResponse response = null;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException webEx)
            {
                if (response != null) response.Close();
                if (webEx.Response != null) webEx.Response.Close();
                if (webEx.Status == WebExceptionStatus.ProtocolError)  // Engange Server can send error Code via ProtocolError
                    return "E" + webEx.Message.Substring(webEx.Message.IndexOf('(') + 1); // cut to error Code
                else
                    return Resources.HttpAccess_GetUrlResponse_HTTPError + webEx.Status.ToString() + @"): " + webEx.Message;
            }

            Stream receiveStream = response.GetResponseStream();
            long FileSize = 0;
            FileSize = response.ContentLength;
            if (FileSize <= 0 && response.Headers[HttpResponseHeader.ContentLength] != null)
                FileSize = long.Parse(response.Headers[HttpResponseHeader.ContentLength]);
            if (FileSize <= 0)
                FileSize = 0;

            DateTime TimerTemp = DateTime.Now;
            DateTime TransferTemp = DateTime.Now;
            int oldTotal = 0;
            // As in GetUrlResponse, progress is shown only when a form is given and the length is
            // known.
            if (frmSync != null && FileSize > 0)
            {
                oldTotal = frmSync.progressTotal.Value;
                frmSync.progressTotal.Value = 0;
                frmSync.lblTotalSize.Text = Helper.FormatFilesize(FileSize);
                frmSync.lblSizeRemaining.Text = "";
            }

            double dPercentage = 0;
            int iChunkSize = 65536;
            long DownloadedSize = 0;

            // The target file is created before the loop, so an aborted or failed download leaves
            // a partial file on disk.
            FileStream fileStream = new FileStream(targetFilename, FileMode.Create);
            int iReadSize = 0;
            try
            {
            // The loop ends when Read returns 0. The last pass writes zero bytes, which changes
            // nothing in the file.
            do
            {
                byte[] chunk = new byte[iChunkSize];
                iReadSize = receiveStream.Read(chunk, 0, iChunkSize);
                fileStream.Write(chunk, 0, iReadSize);
                DownloadedSize += iReadSize;
                // When FileSize is 0 this division gives infinity or NaN. The value is only used
                // inside the FileSize > 0 guard below.
                dPercentage = (DownloadedSize * 100.0) / FileSize;

                if ((DateTime.Now - TimerTemp).TotalMilliseconds >= 100)
                {
                    TimerTemp = DateTime.Now;

                    if (frmSync != null && FileSize > 0)
                    {
                        if (frmSync.progressTotal.Value != (int)Math.Min(dPercentage, 100))
                        {
                            frmSync.progressTotal.Value = Math.Min((int)dPercentage, 100);
                            double dSpeed = ((double)DownloadedSize / (DateTime.Now - TransferTemp).TotalSeconds);
                            frmSync.lblTransSpeed.Text = Helper.FormatFilesize((long)dSpeed);
                            frmSync.lblSizeRemaining.Text = Helper.FormatFilesize(FileSize - DownloadedSize);
                            frmSync.lblSizeTransferred.Text = Helper.FormatFilesize(DownloadedSize);
                            frmSync.lblTimeRemaining.Text = Helper.CalcTimeRemaining(TransferTemp, FileSize, DownloadedSize);
                            Application.DoEvents();
                        }
                    }
                }
                // On abort the file and both streams are closed and Resources.Abort is returned.
                // The progress labels are not reset on this path.
                if (Helper.CheckAbort(Resources.HttpAccess_GetUrlResponse_Download)) {
                    fileStream.Close();
                    receiveStream.Close();
                    response.Close();
                    return Resources.Abort;
                }
            } while (iReadSize > 0);
            }
            catch
            {
                fileStream.Close();
                receiveStream.Close();
                response.Close();
                throw;
            }

            fileStream.Close();

            if (frmSync != null && FileSize > 0)
            {
                frmSync.progressTotal.Value = oldTotal;
                frmSync.lblTotalSize.Text = "";
                frmSync.lblTransSpeed.Text = "";
                frmSync.lblSizeRemaining.Text = "";
                frmSync.lblSizeTransferred.Text = "";
                frmSync.lblTimeRemaining.Text = "";
            }

            receiveStream.Close();
            receiveStream.Dispose();

            response.Close();

            return Resources.HttpAccess_DownloadFile_OK;
        }

        /// <summary>
        /// A null reply maps to MalformedURL. Otherwise the first four characters choose the code,
        /// so "4031 ..." is WrongPass and "2040 ..." is NoContent.
        /// </summary>
        public static HttpResponseCode GetResponseErrorCode(string sResponse)
        {
            if (sResponse == null) return HttpResponseCode.MalformedURL;
            string sErrCode = Resources.Abort;
            // Replies of three characters or fewer keep Resources.Abort as the switch key.
            if (sResponse.Length > 3) sErrCode = sResponse.Substring(0, 4);
            switch (sErrCode) {
                case "4031":
                    return HttpResponseCode.WrongPass;
                case "4030":
                    return HttpResponseCode.WrongUser;
                case "402P":
                    return HttpResponseCode.Expired;
                case "404D":
                    return HttpResponseCode.NotActive;
                case "4230":
                    return HttpResponseCode.Locked;
                case "4231":
                    return HttpResponseCode.Locked;
                case "2040":
                    return HttpResponseCode.NoContent;
                case "2000":
                    return HttpResponseCode.OK;
                default:
                    int iErrCode;
                    // For "E"-prefixed strings from GetUrlResponse, characters 1 to 3 are the HTTP
                    // status. "E423) ..." gives 423 (Locked), while "E500) ..." gives 500, which
                    // has no name in the enum and reaches the default case of
                    // GetResponseErrorMessage. Anything else counts as success.
                    if (sResponse.StartsWith("E") && sResponse.Length > 3 && int.TryParse(sResponse.Substring(1, 3), out iErrCode) && iErrCode > 0)
                        return (HttpResponseCode)iErrCode;
                    else
                        return HttpResponseCode.OK; // is not an error message -> everything fine
            }

        }

        /// <summary>
        /// Maps a code to a localized message through Vars.Lang. OK maps to Resources.Abort, and
        /// codes without a case return the raw reply.
        /// </summary>
        public static string GetResponseErrorMessage(HttpResponseCode responseCode, string responseString)
        {
            switch (responseCode)
            {
                case HttpResponseCode.MalformedURL:
                    // The message includes the configured base URL plus the sync config path, so
                    // the user can see which address was used.
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_MalformedURL, Vars.WebSync_Base + Vars.WebSync_SyncCfg);
                case HttpResponseCode.WrongPass:
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_WrongPass);
                case HttpResponseCode.WrongUser:
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_WrongUser);
                case HttpResponseCode.Expired:
                    // The expiry date is read from the text after the first ':' of the reply. If
                    // parsing gives Vars.DATE_ZERO, the date is left as Resources.Abort instead of
                    // being formatted.
                    DateTime expireDate = Helper.ParseDateTime(responseString.Substring(responseString.IndexOf(':') + 1), Vars.DATE_ZERO);
                    string expire = Resources.Abort;
                    if (expireDate != Vars.DATE_ZERO)
                        expire = Helper.FormatDate(expireDate);
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_Expired, expire);
                case HttpResponseCode.NotActive:
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_NotActive);
                case HttpResponseCode.Locked:
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_Locked);
                case HttpResponseCode.NoContent:
                    return Vars.Lang.GetString(Resources.Utils_CheckURLResponse_NoContent);
                case HttpResponseCode.OK:
                    return Resources.Abort;
                default:
                    // For an unnamed code such as "E500) Server error", Substring(4) drops the "E"
                    // and the three digits, leaving ") Server error" after trimming.
                    return responseString.Substring(4).Trim();
            }
        }

        /// <summary>
        /// Any non-empty message is logged, shown in a message box and written to the log, and
        /// Resources.Abort is returned. Otherwise the reply is passed through unchanged.
        /// </summary>
        public static string CheckUrlResponse(string sResponse)
        {
            string errMsg = GetResponseErrorMessage(GetResponseErrorCode(sResponse), sResponse);
            if (errMsg.Length > 0) {
                Vars.Log.Append(Resources.Utils_WriteLog_Error, errMsg);
                MsgBox.Error(errMsg);
                Helper.WriteLog(errMsg);
                return Resources.Abort;
            }
            return sResponse;
        }

        /// <summary>
        /// Only replies that start with the TryNextServer error prefix count as server failures.
        /// Such a reply is expected to hold a '|' with the detail after it.
        /// </summary>
        public static HttpAccessResponse TryNextServer(string sResponse)
        {
            if (sResponse.StartsWith(Resources.HttpAccess_TryNextServer_Error))
            {
                Vars.Log.Append(Resources.HttpAccess_TryNextServer_Domain + Vars.WebSync_Domains[Vars.WebSync_Number] + Resources.HttpAccess_TryNextServerInaccessible, sResponse.Split(new char[] { '|' })[1].Trim());

                // Index 0 is logged as the primary server failing; higher indexes are logged with
                // their number.
                if (Vars.WebSync_Number == 0)
                    Helper.WriteLog(Vars.Lang.GetString(Resources.Utils_WriteLog_PrimaryFailure));
                else
                    Helper.WriteLog(Vars.Lang.GetString(Resources.Utils_WriteLog_SecondaryFailure, Vars.WebSync_Number));

                Vars.WebSync_Number++;
                // With three domains, a failure at index 2 makes the index 3, which is past the
                // end. The index wraps to 0 and WebSync_Base is rebuilt for the first domain so
                // later runs start there again, and ABORT is returned after the user is told.
                if (Vars.WebSync_Number >= Vars.WebSync_Domains.Length)
                {
                    // Exit of failed by all domains
                    Vars.WebSync_Number = 0;
                    Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;
                    Vars.Log.Append(Resources.HttpAccess_TryNextServer_Exausted);
                    MsgBox.Error(Vars.Lang.GetString(Resources.Utils_CheckURLResponse_noConnection));
                    // Only the first line of the localized no-connection message goes to the log
                    // file.
                    Helper.WriteLog(Vars.Lang.GetString(Resources.Utils_CheckURLResponse_noConnection).Split(new char[] { '\n' } )[0]);
                    return HttpAccessResponse.ABORT;
                }
                else
                {
                    // switch for next try from another provider
                    Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;
                    Vars.Log.Append(Resources._Switch + Vars.WebSync_Domains[Vars.WebSync_Number]);
                    return HttpAccessResponse.NEXT;
                }
            }
            // everything ok
            return HttpAccessResponse.OK;
        }

        // Variant of MAC Adress detecting that needs URl instead of local IP to detect the correct Adapter
        public static PhysicalAddress GetCurrentMAC(string allowedURL)
        {
            // Connecting to port 80 on the first resolved address makes the OS pick the outgoing
            // adapter. Its local IP is then matched to an interface to find the MAC. No data is
            // sent.
            TcpClient client = new TcpClient();
            // Dns.GetHostAddresses throws if the host cannot be resolved, and the [0] index throws
            // if it returns no addresses. buildUserAgent catches both.
            client.Client.Connect(new IPEndPoint(Dns.GetHostAddresses(allowedURL)[0], 80)); // calling function should already check that URL is not empty

            //wait until we are actually have a connection
            while (!client.Connected)
            {
                Thread.Sleep(500);
            }
            System.Net.IPAddress localAddress = ((IPEndPoint)client.Client.LocalEndPoint).Address;

            // Release the socket.
            client.Client.Disconnect(false);

            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces(); //Gets all the network interfaces of this computer
            client.Close();
            // Returns null when the machine reports no interfaces at all.
            if (networkInterfaces.Length == 0) return null; //if there are no available network interfaces
            //searches for the correct network interface under all network interfaces in the computer
            foreach (NetworkInterface ni in networkInterfaces)
            {
                // Checks every unicast address of every interface. The first interface that owns
                // the local endpoint address wins.
                UnicastIPAddressInformationCollection uniCast = ni.GetIPProperties().UnicastAddresses; //Gets the unicast address from the network interface
                if (uniCast != null) // checks if we got any adresses from the unicast search
                {
                    if (uniCast.Count > 0) // if unicast has items
                    {
                        for (int i = 0; i < uniCast.Count; i++) // count how many items have we got
                        {
                            if (uniCast[i].Address.Equals(localAddress)) // if the unicast address is the same as the one that we queried the host with, get his MAC adress
                            {
                                return ni.GetPhysicalAddress(); //Returns the mac address from that network interface
                            }
                        }
                    }
                }
            }
            return null; // if you didn't manage to get into any of the "if" sections above - return nothing
        }


        /// <summary>
        /// Builds mUserAgent only while it is null or empty, so later calls do nothing. Each part
        /// falls back to the Unknown resource if reading it throws or gives nothing.
        /// </summary>
        public static void buildUserAgent()
        {
            if (String.IsNullOrEmpty(mUserAgent))
            {
                try
                {
                    // The machine name becomes "domain\machine". If the domain part throws, the
                    // string starts from the Unknown text instead. If the machine part throws, the
                    // whole name is replaced.
                    mMaschineName = Environment.UserDomainName + @"\";
                } catch {
                    mMaschineName = Resources.HttpAccess_buildUserAgent_Unknown;
                }
                try
                {
                    mMaschineName = mMaschineName + Environment.MachineName;
                }
                catch {
                    mMaschineName = Resources.HttpAccess_buildUserAgent_Unknown;
                }

                try { 
                    // A null result from GetCurrentMAC makes ToString throw
                    // NullReferenceException, so "no matching adapter" also ends in the Unknown
                    // fallback.
                    mMac = GetCurrentMAC(Resources.TalroVel_MAC_Detect_Dummy_Url).ToString();
                }
                catch {
                    mMac = Resources.HttpAccess_buildUserAgent_Unknown;
                }

                try { 
                    mOS = Environment.OSVersion.VersionString;
                }
                catch {
                    // Fallback OS text of the form "platform,version", used only if VersionString
                    // throws.
                    mOS = Environment.OSVersion.Platform.ToString() + @"," + Environment.OSVersion.Version?.ToString();
                }

                if (String.IsNullOrEmpty(mMaschineName))
                    mMaschineName = Resources.HttpAccess_buildUserAgent_Unknown;
                if (String.IsNullOrEmpty(mMac))
                    mMac = Resources.HttpAccess_buildUserAgent_Unknown;
                if (String.IsNullOrEmpty(mOS))
                    mOS = Resources.HttpAccess_buildUserAgent_Unknown;

                // The machine name and MAC are not sent as plain text. Only a lowercase SHA-1
                // based value of "name///mac" goes into the agent string, with every "E" replaced
                // by Resources.Abort before lowercasing, next to the product version and OS text.
                mUserAgent = string.Format(Resources.TalroVel_UserAgent, Application.ProductVersion, Helper.GetSHA1(mMaschineName + @"///" + mMac  ).Replace(@"E", Resources.Abort).ToLowerInvariant(), mOS) ; 
            }
        }

    }


}
