/*
 * Wraps HttpWebRequest for the sync client: GetUriResponse fetches a text body and DownloadFile
 * streams a response into a file, both with gzip/deflate, no caching, no keep-alive and the user
 * agent from BuildUserAgentString, and both show progress on the sync form when one is passed and
 * the length is known. Request failures come back as strings rather than exceptions: "#" plus the
 * text after the first "(" of the error message, or "HTTP ERROR: ...". GetResponseErrorCode turns
 * such strings and four-character server codes into HttpResponseCode, GetResponseErrorMessage
 * turns that into localized text, and CheckUrlResponse reports it to the user. TryNextServer moves
 * the shared Vars.WebSync_Number and Vars.WebSync_Base on when a response starts with "#NEXT|".
 * Machine name, MAC, OS and user agent are each built once and then kept in static fields.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32; // *** für TLS-Registry-Fix
using TalroVel.Sync.Utils;

namespace TalroVel.Sync.Net
{
  /// <summary>
  /// All members are static, so the cached m-prefixed fields are shared by every request in the
  /// process; each is filled lazily by its Build* method.
  /// </summary>
  class HttpAccess
  {
    static string mOS;
    static string mMac;
    static string mMachineName;
    /// <summary>
    /// BuildUserAgentString returns this unchanged once set, so assigning null or an empty string
    /// forces a rebuild on the next request.
    /// </summary>
    public static string mUserAgent;

    /// <summary>
    /// Result of TryNextServer: OK when the response was no switch request, NEXT when
    /// Vars.WebSync_Base now points at another server, ABORT after the server list wrapped around.
    /// </summary>
    public enum HttpAccessResponse
    {
      ABORT = 0,
      NEXT = 1,
      OK = 2,
    }

    /// <summary>
    /// From NoContent on, the values equal HTTP status numbers, so the "#401..." strings built
    /// below can be cast straight to this enum; the server's four-character codes are mapped onto
    /// these values in GetResponseErrorCode.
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
      Locked = 423,
      SystemError = 500
    }

    /// <summary>
    /// UriBuilder adds an http scheme when the string has none, and throws UriFormatException
    /// before any request is sent if the string can't be parsed.
    /// </summary>
    public static string GetUrlResponse(string url, frmSyncMain frmSync = null, bool noResult = false)
    {
      UriBuilder tb = new UriBuilder(url);
      return GetUriResponse(tb.Uri, frmSync, noResult);
    }

    /// <summary>
    /// Returns the body decoded as UTF-8, Vars.ABORT when the user aborted during a progress read,
    /// null when noResult is set, or an error string ("#..." or "HTTP ERROR: ...") when the request
    /// fails.
    /// </summary>
    public static string GetUriResponse(Uri uri, frmSyncMain frmSync = null, bool noResult = false)
    {
      string sResponse = null;
      int iTimeoutConnect = Vars.FTP_Timeout;
      if (iTimeoutConnect <= 50000) iTimeoutConnect = Vars.FTP_Timeout;


      // Process-wide setting: cached DNS entries expire at once, so each new connection resolves
      // the host again.
      ServicePointManager.DnsRefreshTimeout = 0;
      // Security-Protokolle zeitgemäß halten (also die vom Betriebssystem freigegebenen TLS-Versionen nutzen)
      ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

      string sHost;
      string sReturnHost;
      HttpWebRequest myHttpWebRequest;
      HttpWebResponse myHttpWebResponse;
      System.Net.WebResponse myResponse = null;

      myHttpWebRequest = (HttpWebRequest)WebRequest.Create(uri);

      // Auto GZIP decompress
      myHttpWebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");
      myHttpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

      // Store hostname for redirect check
      sHost = myHttpWebRequest.RequestUri.Host;

      // Disable Cache
      myHttpWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

      // General Settings
      myHttpWebRequest.KeepAlive = false;
      // With redirects followed, ResponseUri holds the final address, whose host is compared
      // against sHost after the response arrives.
      myHttpWebRequest.AllowAutoRedirect = true;

      // Set Client-ID
      myHttpWebRequest.UserAgent = BuildUserAgentString();

      // Times the whole request, from sending to the end of reading, for the GET END and
      // DOWNLOADED log lines.
      Stopwatch stopWatch = Stopwatch.StartNew();

      try
      {
        if (noResult == true)
        {
          // Fire-and-forget: the callback only closes the response (or the error response) so the
          // connection is released; myResponse stays null, so the method skips reading and returns
          // null at once, and no failure reaches the caller.
          myHttpWebRequest.BeginGetResponse(ar => { try { myHttpWebRequest.EndGetResponse(ar).Close(); } catch (WebException ex) { if (ex.Response != null) ex.Response.Close(); } }, null);
        }
        else
        {
          myResponse = myHttpWebRequest.GetResponse();
        }
      }
      catch (WebException ex)
      {
        string responseCodeDescription = ex.Message;
        string responseCode = ex.Status.ToString();

        // ex.Response is null for transport failures such as name resolution or timeouts; the cast
        // and property access then throw and are swallowed, keeping the WebExceptionStatus name
        // and message for the log.
        try
        {
          myHttpWebResponse = (HttpWebResponse)ex.Response;
          if (myHttpWebResponse.StatusDescription != null)
          {
            responseCodeDescription = myHttpWebResponse.StatusDescription;
            responseCode = myHttpWebResponse.StatusCode.ToString();
          }
        }
        catch
        {
        }
        // Closing the error response releases its connection; its body is never read.
        if (ex.Response != null) ex.Response.Close();

        Vars.Log.Append("HTTP ERROR: " + GetMaskedUrl(myHttpWebRequest.RequestUri) + " (" + responseCode + ") - " + responseCodeDescription);

        if (myResponse != null)
        {
          try
          {
            Vars.Log.Append("<< REDIRECT TO > " + GetMaskedUrl(myResponse.ResponseUri));

            for (int i = 0; i < myResponse.Headers.Count; ++i)
            {
              Vars.Log.Append(myResponse.Headers.GetKey(i) + ": " + myResponse.Headers.Get(i));
            }
          }
          catch
          {
          }

          myResponse.Close();
        }

        if (ex.Status == WebExceptionStatus.ProtocolError)
        {
          // Example: the message "The remote server returned an error: (401) Unauthorized." yields
          // "#401) Unauthorized.", which GetResponseErrorCode maps to WrongPass; a message without
          // "(" gives IndexOf -1, so the whole message follows the "#".
          return "#" + ex.Message.Substring(ex.Message.IndexOf("(", StringComparison.Ordinal) + 1);
        }
        else
        {
          return "HTTP ERROR: " + ex.Status + ": " + ex.Message;
        }
      }
      catch (Exception ex1)
      {
        Vars.Log.Append("HTTP ERROR (Exception): " + GetMaskedUrl(myHttpWebRequest.RequestUri) + " - " + ex1.Message);

        if (myResponse != null)
        {
          try
          {
            Vars.Log.Append("<< REDIRECT TO > " + GetMaskedUrl(myResponse.ResponseUri));

            for (int i = 0; i < myResponse.Headers.Count; ++i)
            {
              Vars.Log.Append(myResponse.Headers.GetKey(i) + ": " + myResponse.Headers.Get(i));
            }
          }
          catch
          {
          }

          myResponse.Close();
        }

        // Other exceptions use the same "#" convention whenever their message contains "(", so
        // callers read them the same way as HTTP status errors.
        if (ex1.Message.IndexOf("(", StringComparison.Ordinal) > -1)
        {
          return "#" + ex1.Message.Substring(ex1.Message.IndexOf("(", StringComparison.Ordinal) + 1);
        }
        else
        {
          return "HTTP ERROR: " + ex1.Message;
        }
      }

      // Only a successful synchronous request reaches this point with a response.
      if (myResponse != null)
      {
        Vars.Log.Append("GET END: " + GetMaskedUrl(myHttpWebRequest.RequestUri) + " \""
                        + stopWatch.Elapsed.TotalSeconds.ToString(CultureInfo.InvariantCulture) + "s\"");

        bool isValidRedirect = false;
        sReturnHost = myResponse.ResponseUri.Host;
        if (sReturnHost != sHost)
        {
          foreach (string s in Vars.WebSync_Domains)
          {
            if (s.Contains("://" + sReturnHost + "/"))
            {
              isValidRedirect = true;
              break;
            }
          }

          if (isValidRedirect == false)
          {
            Vars.Log.AppendError("REJECTED HTTP REDIRECT", "<< REDIRECT TO > " + GetMaskedUrl(myResponse.ResponseUri));
          }
        }

        var myStream = myResponse.GetResponseStream();
        var contentLength = myResponse.ContentLength;

        // ContentLength is -1 when the server sent no length; the raw header is then tried as a
        // fallback.
        if (contentLength <= 0)
          if (myResponse.Headers[HttpResponseHeader.ContentLength] != null)
            contentLength = long.Parse(myResponse.Headers[HttpResponseHeader.ContentLength]);

        // Zero now stands for both an unknown length and a truly empty body; either way the body
        // is read with ReadToEnd, without progress display.
        if (contentLength <= 0)
        {
          // es kann auch wirklich komplett leer sein!
          contentLength = 0;
        }

        // The body is decoded as UTF-8 whatever charset the server declares.
        var reader = new StreamReader(myStream, Encoding.UTF8);

        if ((frmSync != null) && (contentLength > 0))
        {
          // Progressbar einblenden (erste Datei)
          Stopwatch stopwatchSpeed = Stopwatch.StartNew();
          DateTime dtstart = DateTime.Now;
          FormHelper.Sync_ProgressInit(100, null, false);
          frmSync.lblTotalSize.Text = Helper.FormatFilesize(contentLength);
          frmSync.lblSizeRemaining.Text = "-";

          int iBuffer = 64 * 1024;
          // Block size is 64 KiB characters, or the content length when smaller: a length of 1000
          // gives blocks of 1000 characters.
          if (contentLength < iBuffer) iBuffer = (int)contentLength;

          StringBuilder sb = new StringBuilder();
          bool bAborted = false;

          while (!reader.EndOfStream)
          {
            char[] b = new char[iBuffer];
            int iCharsRead = reader.ReadBlock(b, 0, iBuffer);
            sb.Append(b, 0, iCharsRead);

            // Example: 50,000 characters read of a content length of 200,000 give 25 percent; the
            // value is capped at 100 only in the comparison below.
            double percentDone = sb.Length * 100.0 / contentLength;

            // Labels are refreshed at most every 100 ms, and only when the whole-number percentage
            // differs from the bar, which keeps UI work low on fast transfers.
            if (stopwatchSpeed.ElapsedMilliseconds >= 100)
            {
              stopwatchSpeed.Restart();

              if (frmSync.progressTotal.Value != Math.Min((int)percentDone, 100))
              {
                FormHelper.Sync_ProgressSet((int)percentDone, null, false);

                double speedtransferred = sb.Length /
                                          (DateTime.Now - dtstart).TotalSeconds;
                frmSync.lblTransSpeed.Text = Helper.FormatFilesize((long)speedtransferred);
                frmSync.lblSizeRemaining.Text = Helper.FormatFilesize(contentLength - sb.Length);
                frmSync.lblSizeTransferred.Text = Helper.FormatFilesize(sb.Length);
                frmSync.lblTimeRemaining.Text = Helper.CalcTimeRemaining(dtstart, contentLength, sb.Length);

                // Pumps pending window messages so the form repaints between blocks while this
                // loop runs.
                Application.DoEvents();
              }
            }

            // Check if aborted by user
            if (Utils.Helper.CheckAbort("websync") == true)
            {
              // The abort check runs after every block, so an abort takes effect within one block.
              bAborted = true;
              break;
            }
          }

          sResponse = sb.ToString();

          FormHelper.Sync_ProgressReset();
          frmSync.lblTotalSize.Text = Vars.MSG_NONE;
          frmSync.lblTransSpeed.Text = Vars.MSG_NONE;
          frmSync.lblSizeRemaining.Text = Vars.MSG_NONE;
          frmSync.lblSizeTransferred.Text = Vars.MSG_NONE;
          frmSync.lblTimeRemaining.Text = Vars.MSG_NONE;

          // On abort the partly read text is dropped and Vars.ABORT returned after the reader and
          // response are closed.
          if (bAborted)
          {
            reader.Close();
            myResponse.Close();
            return Vars.ABORT;
          }
        }
        else
        {
          // Used without a form or when the length is unknown; reads the whole body in one call.
          sResponse = reader.ReadToEnd();
        }

        reader.Close();
        reader.Dispose();
        myStream.Close();
        myStream.Dispose();
      }

      if (myResponse != null)
      {
        // The size logged is the character count of the decoded text, and the average is that
        // count divided by the elapsed seconds, rounded up.
        Vars.Log.Append("DOWNLOADED: " + Helper.FormatFilesize(sResponse.Length) + " in "
                        + stopWatch.Elapsed.TotalSeconds.ToString(CultureInfo.CurrentCulture) + "s (AVG "
                        + Helper.FormatFilesize((long)Math.Ceiling(sResponse.Length / stopWatch.Elapsed.TotalSeconds)) +
                        "/s)");

        // Logs the final address and every response header; failures while logging are ignored so
        // the response is still closed.
        try
        {
          Vars.Log.Append("<< REDIRECT TO > " + GetMaskedUrl(myResponse.ResponseUri));

          for (int i = 0; i < myResponse.Headers.Count; ++i)
          {
            Vars.Log.Append(myResponse.Headers.GetKey(i) + ": " + myResponse.Headers.Get(i));
          }
        }
        catch
        {
        }

        myResponse.Close();
      }

      return sResponse;
    }

    /// <summary>
    /// Streams the response into targetFilename and returns Vars.OK, Vars.ABORT on user abort, or
    /// the same "#..." and "HTTP ERROR: ..." strings as GetUriResponse when the request fails;
    /// errors while copying are rethrown instead.
    /// </summary>
    public static string DownloadFile(Uri uri, string targetFilename, frmSyncMain frmSync = null)
    {
      // HttpWebRequest.Timeout covers waiting for the response (30 seconds), not the reading of
      // the body.
      int iTimeout = 30000;

      HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(uri);

      // Auto GZIP decompress
      myHttpWebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip");
      myHttpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

      // Disable Cache
      HttpRequestCachePolicy requestCachePolicy =
        new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
      myHttpWebRequest.CachePolicy = requestCachePolicy;

      // General Settings
      ServicePointManager.DnsRefreshTimeout = 0;

      myHttpWebRequest.KeepAlive = false;
      myHttpWebRequest.AllowAutoRedirect = true;

      // Set Client-ID
      myHttpWebRequest.UserAgent = BuildUserAgentString();

      myHttpWebRequest.Timeout = iTimeout;

      WebResponse myResponse = null;
      try
      {
        myResponse = myHttpWebRequest.GetResponse();
      }
      catch (WebException ex)
      {
        if (myResponse != null)
        {
          myResponse.Close();
        }
        if (ex.Response != null)
        {
          ex.Response.Close();
        }
        if (ex.Status == WebExceptionStatus.ProtocolError)
        {
          return "#" + ex.Message.Substring(ex.Message.IndexOf("(") + 1);
        }
        else
        {
          return "HTTP ERROR: " + ex.Status + ": " + ex.Message;
        }
      }
      catch (Exception ex1)
      {
        // Only the path of the address is logged here, so the query string stays out of the log.
        Vars.Log.Append("HTTP ERROR: " + myHttpWebRequest.Address.LocalPath + " - " + ex1.Message);
        if (myResponse != null)
        {
          myResponse.Close();
        }
        if (ex1.Message.IndexOf("(", StringComparison.Ordinal) > -1)
        {
          return "#" + ex1.Message.Substring(ex1.Message.IndexOf("(", StringComparison.Ordinal) + 1);
        }
        else
        {
          return "HTTP ERROR: " + ex1.Message;
        }
      }

      Stream myStream = myResponse.GetResponseStream();
      long contentLength = myResponse.ContentLength;

      if (contentLength <= 0)
      {
        // Response-Content Länge prüfen
        if (myResponse.Headers[HttpResponseHeader.ContentLength] != null)
          contentLength = long.Parse(myResponse.Headers[HttpResponseHeader.ContentLength]);
      }

      // Wenn die Länge noch immer unbekannt ist, ohne Fortschrittsanzeige laden
      if (contentLength <= 0)
      {
        contentLength = 0;
      }

      Stopwatch stopWatch = Stopwatch.StartNew();
      DateTime dtstart = DateTime.Now;

      // Progress is shown only with a form and a known length; unknown lengths download silently.
      if (frmSync != null && contentLength > 0)
      {
        // Progressbar einblenden
        FormHelper.Sync_ProgressInit(100, null, false);
        frmSync.lblTotalSize.Text = Helper.FormatFilesize(contentLength);
        frmSync.lblSizeRemaining.Text = Vars.MSG_NONE;
      }

      long iResultLength = 0;
      // FileMode.Create creates the file or truncates an existing one before the first block is
      // written.
      FileStream streamResult = new FileStream(targetFilename, FileMode.Create);

      try
      {
      while (true)
      {
        // A null response stream is treated as an empty body: the first round reads 0 bytes and
        // ends the loop.
        Byte[] bytebuffer = new Byte[64 * 1024];
        int iBytesRead;

        if (myStream != null)
          iBytesRead = myStream.Read(bytebuffer, 0, 64 * 1024);
        else
          iBytesRead = 0;

        // The final round writes 0 bytes, which leaves the file unchanged.
        streamResult.Write(bytebuffer, 0, iBytesRead);

        iResultLength += iBytesRead;

        // With a content length of 0 this divides to infinity or NaN, but the value is only used
        // when the length is positive.
        double percentDone = iResultLength * 100.0 / contentLength;

        if (stopWatch.ElapsedMilliseconds >= 100)
        {
          stopWatch.Restart();

          if (frmSync != null && contentLength > 0)
          {
            if (frmSync.progressTotal.Value != Math.Min((int)percentDone, 100))
            {
              FormHelper.Sync_ProgressSet((int)percentDone, null, false);

              double speedtransferred = iResultLength / (DateTime.Now - dtstart).TotalSeconds;

              frmSync.lblTransSpeed.Text = Helper.FormatFilesize((long)speedtransferred);
              frmSync.lblSizeRemaining.Text = Helper.FormatFilesize(contentLength - iResultLength);
              frmSync.lblSizeTransferred.Text = Helper.FormatFilesize(iResultLength);
              frmSync.lblTimeRemaining.Text = Helper.CalcTimeRemaining(dtstart, contentLength, iResultLength);

              Application.DoEvents();
            }
          }
        }

        // Check if aborted by user
        if (Utils.Helper.CheckAbort("websync"))
        {
          // On abort the file is closed and left with the bytes written so far.
          streamResult.Close();
          if (myStream != null) myStream.Close();
          myResponse.Close();
          return Vars.ABORT;
        }

        // The end test follows the abort check, so the last round still honours an abort.
        if (iBytesRead <= 0)
          break;
      }
      }
      catch
      {
        // Closes file, stream and response before rethrowing, so the caller gets the exception
        // rather than a result string.
        streamResult.Close();
        if (myStream != null) myStream.Close();
        myResponse.Close();
        throw;
      }

      streamResult.Close();

      // Close progress
      FormHelper.Sync_ProgressReset();
      // The progress bar is reset in every case, but the labels are cleared only if they were
      // filled above.
      if (frmSync != null && contentLength > 0)
      {
        frmSync.lblTotalSize.Text = Vars.MSG_NONE;
        frmSync.lblTransSpeed.Text = Vars.MSG_NONE;
        frmSync.lblSizeRemaining.Text = Vars.MSG_NONE;
        frmSync.lblSizeTransferred.Text = Vars.MSG_NONE;
        frmSync.lblTimeRemaining.Text = Vars.MSG_NONE;
      }

      if (myStream != null)
      {
        myStream.Close();
        myStream.Dispose();
      }

      myResponse.Close();

      return Vars.OK;
    }


    //
    // HELPER FUNCTIONS
    //
    public static HttpResponseCode GetResponseErrorCode(string sResponse)
    {
      // A null response, as GetUriResponse returns for noResult requests, is reported as
      // MalformedURL.
      if (sResponse == null)
      {
        return HttpResponseCode.MalformedURL;
      }

      string sResponseErrorCode = Vars.MSG_NONE;
      // Responses of three characters or fewer skip the prefix lookup and go on to the "#" check.
      if (sResponse.Length > 3)
      {
        sResponseErrorCode = sResponse.Substring(0, 4);
      }

      // Four-character prefixes sent by the server: "0413" and "0423" both mean Locked, "0404"
      // maps to NoContent (204) and "0001" to OK.
      switch (sResponseErrorCode)
      {
        case "0401":
          return HttpResponseCode.WrongPass;
        case "0300":
          return HttpResponseCode.WrongUser;
        case "0200":
          return HttpResponseCode.Expired;
        case "0400":
          return HttpResponseCode.NotActive;
        case "0413":
          return HttpResponseCode.Locked;
        case "0423":
          return HttpResponseCode.Locked;
        case "0000":
          return HttpResponseCode.SystemError;
        case "0404":
          return HttpResponseCode.NoContent;
        case "0001":
          return HttpResponseCode.OK;
      }

      // Example: "#401) Unauthorized." parses "401" and casts to WrongPass; a code such as 503 has
      // no named member and ends in the default branch of GetResponseErrorMessage.
      if ((sResponse.StartsWith("#")) && (int.Parse(sResponse.Substring(1, 3)) > 0))
      {
        // Server provides HTTP Response error
        return (HttpResponseCode)int.Parse(sResponse.Substring(1, 3));
      }

      // Anything else is treated as a normal body.
      return HttpResponseCode.OK;
    }

    /// <summary>
    /// Turns a code into localized text for the user; OK yields Vars.MSG_NONE, which
    /// CheckUrlResponse uses to tell success from failure.
    /// </summary>
    public static string GetResponseErrorMessage(HttpResponseCode responseCode, string responseString)
    {

      switch (responseCode)
      {
        case HttpResponseCode.OK:
          return Vars.MSG_NONE;
        case HttpResponseCode.MalformedURL:
          // The message names the configured sync URL (Vars.WebSync_Base + Vars.WebSync_SyncCfg),
          // not the address that was requested.
          return Vars.Lang.GetString("error_malformed_url", new[] { Vars.WebSync_Base + Vars.WebSync_SyncCfg });
        case HttpResponseCode.WrongPass:
          return Vars.Lang.GetString("error_wrong_pass");
        case HttpResponseCode.WrongUser:
          return Vars.Lang.GetString("error_wrong_user");
        case HttpResponseCode.Expired:
          // Expects the date after the first ':' of the response, e.g. "0200:" followed by a date;
          // if parsing fails the result is Vars.DATE_ZERO and the message gets Vars.MSG_NONE in
          // place of a date.
          DateTime dtExpires = responseString.Substring(responseString.IndexOf(':') + 1).ParseDateTime(Vars.DATE_ZERO);
          string sExpires = Vars.MSG_NONE;
          if (dtExpires != Vars.DATE_ZERO)
          {
            sExpires = dtExpires.FormatDate();
          }

          return Vars.Lang.GetString("error_subscription_expired", new[] { sExpires });
        case HttpResponseCode.NotActive:
          return Vars.Lang.GetString("error_subscription_not_active");
        case HttpResponseCode.Locked:
          return Vars.Lang.GetString("error_server_locked");
        case HttpResponseCode.SystemError:
          return Vars.Lang.GetString("error_server_01", new object[] { responseString });
        case HttpResponseCode.NoContent:
          return Vars.Lang.GetString("error_no_content");

        default:
          // Drops the first four characters, i.e. the server code or "#" plus three digits, and
          // returns the rest trimmed.
          return responseString.Substring(4).Trim();
      }

    }

    /// <summary>
    /// Returns the response unchanged when it maps to no error message; otherwise logs the message,
    /// shows it in an error box, writes it to the log file and returns Vars.MSG_NONE.
    /// </summary>
    public static string CheckUrlResponse(string sResponse)
    {
      HttpResponseCode responseCode = GetResponseErrorCode(sResponse);
      string templatestring = GetResponseErrorMessage(responseCode, sResponse);

      if (templatestring.Length > 0)
      {
        Vars.Log.AppendError("Login failed", templatestring);
        MsgBox.Error(templatestring);
        Helper.WriteLog(templatestring);
        return Vars.MSG_NONE;
      }

      return sResponse;
    }

    /// <summary>
    /// Responses of the form "#NEXT|reason" move the shared server index on by one. Example with
    /// three domains: index 0 becomes 1 and NEXT is returned; index 2 becomes 3, wraps to 0 and
    /// ABORT is returned after the error box.
    /// </summary>
    public static HttpAccessResponse TryNextServer(string sResponse)
    {
      if (sResponse.StartsWith("#NEXT|"))
      {
        // Server has requested to switch to next server
        Vars.Log.AppendError("Connection failed for " + Vars.WebSync_Domains[Vars.WebSync_Number], sResponse.Split('|')[1].Trim());

        // Output to Log.txt
        if (Vars.WebSync_Number == 0)
        {
          // The first switch logs a "switching" message; later ones log a retry message with the
          // current index.
          Helper.WriteLog(Vars.Lang.GetString("synclog_fileservers_switching"));
        }
        else
        {
          Helper.WriteLog(Vars.Lang.GetString("synclog_fileservers_retry", new object[] { Vars.WebSync_Number }));
        }

        // Raise server ID
        Vars.WebSync_Number++;

        // Handle max server limit
        if (Vars.WebSync_Number >= Vars.WebSync_Domains.Length)
        {
          // Reset to first server
          Vars.WebSync_Number = 0;
          // The base is reset to the first server even though the sync aborts, so the next attempt
          // starts from the top of the list.
          Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;

          // No more switching
          Vars.Log.Append("OK -> Unable to switch to next server (max server limit reached)");

          MsgBox.Error(Vars.Lang.GetString("sync_exception_fileservers_down"));
          Helper.WriteLog(Vars.Lang.GetString("sync_exception_fileservers_down").Split('\n')[0]);

          return HttpAccessResponse.ABORT;
        }
        // Next server allowed
        else
        {
          Vars.WebSync_Base = Vars.WebSync_Domains[Vars.WebSync_Number] + Vars.WebSync_BaseFolder;

          // Switching to next server
          Vars.Log.Append("OK -> Switching to next fileserver: " + Vars.WebSync_Domains[Vars.WebSync_Number]);
          return HttpAccessResponse.NEXT;
        }
      }

      return HttpAccessResponse.OK;
    }


    #region network


    /// <summary>
    /// Finds the MAC of the adapter the OS uses to reach allowedUrl, else the MAC of the first
    /// Ethernet adapter, else null.
    /// </summary>
    public static PhysicalAddress GetCurrentMac(string allowedUrl)
    {
      PhysicalAddress mac = null;

      // remote anbinden, damit man den gesetzten adapter herausfindet
      TcpClient myClient = new TcpClient();
      try
      {
        // Connecting to port 80 makes the OS pick a route and a local address; only that local
        // address is used, no data is sent.
        myClient.Client.Connect(allowedUrl, 80);
        while (!myClient.Connected)
        {
          System.Threading.Thread.Sleep(500);
        }
      }
      catch (Exception ex)
      {
        Vars.Log.AppendError("Cannnot detect current IP address", ex.Message);
      }

      // lokale endpoint adresse der verbindung heranholen
      try
      {
        // If the connect failed, LocalEndPoint is null and the cast throws; the catch below then
        // returns null.
        IPAddress sLocalIP = ((IPEndPoint)myClient.Client.LocalEndPoint).Address;

        myClient.Client.Disconnect(false);

        // NIC Daten einholen
        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
        myClient.Close();

        if (nics.Length > 0)
        {
          // Returns as soon as an adapter owns the local address; the first Ethernet adapter seen
          // is kept as the fallback.
          foreach (NetworkInterface adapter in nics) // nacheinander jede karte
          {
            // default: erste ethernet adapter card
            if (mac == null)
            {
              if (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                mac = adapter.GetPhysicalAddress();
            }

            UnicastIPAddressInformationCollection ipAddresses = adapter.GetIPProperties().UnicastAddresses;
            if (ipAddresses != null)
            {
              if (ipAddresses.Count > 0)
              {
                for (int k = 0; k < ipAddresses.Count; k++)
                {
                  if (ipAddresses[k].Address.Equals(sLocalIP))
                  {
                    return adapter.GetPhysicalAddress();
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Vars.Log.AppendError("Cannnot find MAC adapter for current IP address", ex.Message);
      }

      return mac;
    }


    /**
      * Build a rather unique machine id
      */
    public static string BuildMachineName()
    {
      // Builds "domain_host" once, with UNKNOWN in place of any part that throws, and caches it in
      // mMachineName.
      if (String.IsNullOrEmpty(mMachineName))
      {
        // Domain of machine
        try
        {
          mMachineName = Environment.UserDomainName + "_";
        }
        catch
        {
          mMachineName = "UNKNOWN_";
        }

        // Hostname of machine
        try
        {
          mMachineName = mMachineName + Environment.MachineName;
        }
        catch
        {
          mMachineName = mMachineName + "UNKNOWN";
        }

        if (string.IsNullOrEmpty(mMachineName))
        {
          mMachineName = "UNKNOWN";
        }
      }
      return mMachineName;
    }

    /**
      * Build MAC adapter address for default adapter
      */
    public static string BuildMacAddressString()
    {
      if (String.IsNullOrEmpty(mMac))
      {
        try
        {
          // A null result from GetCurrentMac makes ToString throw; the catch leaves mMac empty so
          // it becomes "UNKNOWN".
          mMac = GetCurrentMac("server.example").ToString();
        }
        catch { }
        if (string.IsNullOrEmpty(mMac))
        {
          mMac = "UNKNOWN";
        }
      }
      return mMac;
    }

    public static string BuildOSString()
    {
      if (String.IsNullOrEmpty(mOS))
      {
        try
        {
          // Falls back to platform plus version number if VersionString throws, and to "UNKNOWN"
          // if both fail.
          mOS = Environment.OSVersion.VersionString;
        }
        catch
        {
          try
          {
            mOS = Environment.OSVersion.Platform + " " + Environment.OSVersion.Version;
          }
          catch { }
        }
        if (string.IsNullOrEmpty(mOS))
        {
          mOS = "UNKNOWN";
        }
      }
      return mOS;
    }

    public static string BuildUserAgentString()
    {
      if (String.IsNullOrEmpty(mUserAgent))
      {
        // Build Machine ID
        BuildMachineName();

        // Build MAC
        BuildMacAddressString();

        // Build OS
        BuildOSString();

        // Result looks like "<product version> (<40 lowercase hex chars>; <OS string>)": machine
        // name and MAC are sent only as the hash from GetSHA1 with dashes removed.
        mUserAgent = String.Format("{0} ({1}; {2})", Application.ProductVersion, (mMachineName + "|" + mMac).GetSHA1().Replace("-", "").ToLowerInvariant(), mOS);
      }
      return mUserAgent;
    }

    #endregion

    #region URL masking

    /// <summary>
    /// Used only for log lines: a URL containing both "index.php" and "user_pass" gets the text
    /// from three characters into "user_pass" up to the next '&amp;' replaced.
    /// </summary>
    private static string GetMaskedUrl(Uri uri)
    {
      string sURL = uri.AbsoluteUri;
      string sUserAgent;

      // Maskieren
      if (sURL.IndexOf("index.php") > -1 && sURL.IndexOf("user_pass") > -1)
      {
        // Example: "...&user_pass=abc&x=1" keeps "...&use", replaces "r_pass=abc" and keeps
        // "&x=1"; without a following '&' everything after "use" is replaced.
        int iStart = sURL.IndexOf("user_pass") + 3;
        int iEnd = sURL.IndexOf("&", iStart);

        // Eight random characters in Base64, new on every call, so the same URL is masked
        // differently in each log line.
        Rand rand = new Rand();
        sUserAgent = rand.String(8, false);
        sUserAgent = Base64.Encode(sUserAgent);

        if (iEnd > -1)
        {
          sURL = sURL.Substring(0, iStart) + sUserAgent + sURL.Substring(iEnd);
        }
        else
        {
          sURL = sURL.Substring(0, iStart) + sUserAgent;
        }
      }

      return sURL;
    }

    #endregion

    /// <summary>
    /// Sets both listed values to DWORD 1 in each listed registry key where they read 0 or are
    /// missing; writing under HKEY_LOCAL_MACHINE needs administrator rights.
    /// </summary>
    public static int FixTlsRegistrySettings()
    {
      string[] roots =
      {
        @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\.NETFramework\v4.0.30319",
    @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\.NETFramework\v4.0.30319",
    @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\.NETFramework\v2.0.50727",
    @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\.NETFramework\v2.0.50727"
      };

      string[] valueNames =
      {
    "SchUseStrongCrypto",
    "SystemDefaultTlsVersions"
      };

      int fixedCount = 0;
      bool accessDenied = false;

      foreach (string root in roots)
      {
        foreach (string valueName in valueNames)
        {
          try
          {
            // GetValue returns the default 0 for a missing value, but null for a missing key; the
            // cast of null then throws and lands in the same catch as a failed write.
            if ((int)Registry.GetValue(root, valueName, 0) == 0)
            {
              // Wert fehlt oder ist 0 → setzen
              Registry.SetValue(root, valueName, 1, RegistryValueKind.DWord);
              fixedCount++;
            }
          }
          catch
          {
            accessDenied = true;
          }
        }
      }

      // Returns -1 only when something failed and nothing was set; a mix of failures and changes
      // returns the number of values changed.
      if (accessDenied && fixedCount == 0)
      {
        // konnte nicht schreiben (Rechte)
        return -1;
      }

      return fixedCount; // 0 = schon korrekt, >0 = wurde geändert
    }

  }
}
