/*
 * Holds one customer's sync settings, loaded from an INI file. The constructor binds the file;
 * ReadIni must then run to decrypt a stored connection value into the FTP host, user and password,
 * and to derive the customer name, league name and id. Every ReadIni failure sets Error, logs, and
 * returns false. The Properties flags decide which transfer modes are allowed, and the Can*
 * properties only read those flags. IsValid reports whether _LastDataUpdate lies within the last
 * 60 seconds.
 */
using TalroVel.Sync.Customer;
using System.IO;
using System;
using System.Collections.Generic;
namespace TalroVel.Sync.Customer
{
  internal partial class CustomerInfo
  {
    private const double _SecondsBetweenUpdate = 60.0;
    private bool _RemoveUnusedFiles;
    /// <summary>
    /// Start of IsValid's 60-second freshness window.
    /// </summary>
    private DateTime _LastDataUpdate = Vars.DATE_ZERO;
    private readonly string _AdLink = h.dh.zj();
    internal string Customer = h.dh.zj();
    internal int CustomerId;
    internal string LeagueName = h.dh.zj();
    internal string IniName = h.dh.zj();
    internal TalroVel.Sync.Utils.IniFile Ini;
    internal string FTP_Master_Host = Vars.FTP_Master_Host;
    internal string FTP_Host = h.dh.zj();
    internal string FTP_Master_User = h.dh.zj();
    internal string FTP_User = h.dh.zj();
    internal string FTP_Pass = h.dh.zj();
    /// <summary>
    /// Defaults to all four flags, so every Can* property returns true until Properties is
    /// narrowed.
    /// </summary>
    internal TalroVel.Sync.Customer.CustomerInfo.ServerProperties Properties = TalroVel.Sync.Customer.CustomerInfo.ServerPropertiesAll;
    internal string WebSync_URL = h.dh.zj();
    internal string Error = h.dh.zj();
    internal Version RequiredSyncVersion = new Version();
    internal Dictionary<int, TalroVel.Sync.Series.SeriesInfo> Series = new Dictionary<int, TalroVel.Sync.Series.SeriesInfo>();
    internal DateTime LastIndexed = Vars.DATE_UNIX;
    internal DateTime GameIndexDate = Vars.DATE_UNIX;
    internal string CompressionType = h.dh.bwb();
    internal bool SecuredFilesList;
    internal string Sim = h.dh.zj();
    internal bool Enabled = true;
    internal bool Announcements;
    internal Style Styling = new Style();
    internal Dictionary<string, TalroVel.Sync.Game.DediServerInfo> DediServers = new Dictionary<string, TalroVel.Sync.Game.DediServerInfo>();
    internal List<string> UserProtectedFiles = new List<string>();
    internal List<string> UserProtectedFolders = new List<string>();
    internal List<string> ConfiguredGames = new List<string>();
    /// <summary>
    /// Union of both HTTP and both FTP modes; Properties starts from this value.
    /// </summary>
    internal const TalroVel.Sync.Customer.CustomerInfo.ServerProperties ServerPropertiesAll = TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal | TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed | TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal | TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed;

    internal string AdLink
    {
      get
      {
        // An empty stored link falls back to the application's company link.
        if (this._AdLink.Length <= 0)
          return Vars.AppCompanyLink;
        return this._AdLink;
      }
    }

    internal bool CanHTTP
    {
      get
      {
        // True if either HTTP flag is set; for example, Properties = HTTP_Compressed alone fails
        // the first test and then passes the second.
        if ((this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal) != TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal)
          return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed;
        return true;
      }
    }

    internal bool CanFTP
    {
      get
      {
        // Same either-flag rule as CanHTTP, applied to the two FTP flags.
        if ((this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal) != TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal)
          return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed;
        return true;
      }
    }

    internal bool CanHTTPCompressed
    {
      get
      {
        return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed;
      }
    }

    internal bool CanHTTPUncompressed
    {
      get
      {
        return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal;
      }
    }

    internal bool CanFTPCompressed
    {
      get
      {
        return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed;
      }
    }

    internal bool CanFTPUncompressed
    {
      get
      {
        return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal;
      }
    }

    internal bool CanCompressed
    {
      get
      {
        // True when either protocol allows compression; for example, Properties = FTP_Normal |
        // HTTP_Compressed gives true here and also true for CanUncompressed.
        if ((this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed) != TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Compressed)
          return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Compressed;
        return true;
      }
    }

    internal bool CanUncompressed
    {
      get
      {
        // True when either protocol allows uncompressed transfer.
        if ((this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal) != TalroVel.Sync.Customer.CustomerInfo.ServerProperties.FTP_Normal)
          return (this.Properties & TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal) == TalroVel.Sync.Customer.CustomerInfo.ServerProperties.HTTP_Normal;
        return true;
      }
    }

    internal bool IsValid
    {
      get
      {
        // Uses a 60-second threshold: 59.9 seconds after _LastDataUpdate gives true, and exactly
        // 60 gives false.
        return (DateTime.Now - this._LastDataUpdate).TotalSeconds < 60.0;
      }
    }

    internal bool RemoveUnusedFiles
    {
      get
      {
        return this._RemoveUnusedFiles;
      }
    }

    internal CustomerInfo(string iniFileName)
    {
      // IniName keeps only the file name for display and the league-name fallback, while the
      // IniFile gets the full path.
      this.IniName = Path.GetFileName(iniFileName);
      this.Ini = new TalroVel.Sync.Utils.IniFile(iniFileName);
    }

    internal bool ReadIni(bool silent = true)
    {
      Vars.Log.Append(h.dh.cxg() + Path.GetFileName(this.IniName) + h.dh.acp());
      string str = this.Ini.ReadString(h.dh.apo(), h.dh.cxh());
      // A missing or blank connection value stops loading before any decryption; the message box
      // appears only when silent is false.
      if (str.Trim().Length == 0)
      {
        this.Error = Vars.Lang.GetString(h.dh.cxi());
        Vars.Log.AppendError(h.dh.cxj(), h.dh.cxk());
        if (!silent)
          TalroVel.Sync.Utils.MsgBox.Error(this.Error);
        return false;
      }
      try
      {
        Vars.Log.Append(h.dh.cxl());
        // The decrypted text is split on '|', and positions 0 to 4 are used below; fewer than five
        // fields throws inside the try and returns false through the catch.
        string[] strArray = TalroVel.Sync.Utils.Encryption.DecryptString(str, h.dh.bmx() + string.Join(h.dh.zj(), Vars.FTP_Pass_default) + h.dh.cxm()).Split('|');
        // Fields 0 and 4 must match fixed markers after trimming, which rejects a value that
        // decrypts with the wrong key or layout.
        if (strArray[0].Trim() != h.dh.cxn() || strArray[4].Trim() != h.dh.cxo())
        {
          this.Error = h.dh.cxp();
          Vars.Log.AppendError(h.dh.cxq(), h.dh.cxp());
          if (!silent)
            TalroVel.Sync.Utils.MsgBox.Error(this.Error);
          return false;
        }
        this.FTP_Host = strArray[1].Trim();
        // A host matching a fixed marker, compared case-insensitively, is replaced by the shared
        // master host.
        if (this.FTP_Host.ToLowerInvariant() == h.dh.cxr())
          this.FTP_Host = Vars.FTP_Master_Host;
        this.FTP_Master_User = strArray[2].Trim();
        this.FTP_User = this.FTP_Master_User;
        this.FTP_Pass = strArray[3].Trim();
        // Customer starts as the FTP user name and CustomerId is reset, so a repeated ReadIni does
        // not keep the old id when the key is absent.
        this.Customer = this.FTP_Master_User;
        this.CustomerId = 0;
        if (this.Ini.ReadString(h.dh.apo(), h.dh.cxs()).Length > 0)
          this.Customer = this.Ini.ReadString(h.dh.apo(), h.dh.cxs());
        // The suffix check ignores case, and the cut removes as many characters as the suffix has.
        if (this.Customer.ToLowerInvariant().EndsWith(h.dh.cxt()))
          this.Customer = this.Customer.Substring(0, this.Customer.Length - h.dh.cxt().Length);
        // LeagueName uses Customer, or IniName if Customer ended up empty; a non-empty league key
        // in the file overrides both.
        this.LeagueName = this.Customer.Length > 0 ? this.Customer : this.IniName;
        if (this.Ini.ReadString(h.dh.apo(), h.dh.cxu()).Length > 0)
          this.LeagueName = this.Ini.ReadString(h.dh.apo(), h.dh.cxu());
        // The id is read only when the key exists; otherwise it stays 0.
        if (this.Ini.KeyExists(h.dh.apo(), h.dh.cxv()))
          this.CustomerId = this.Ini.ReadInt(h.dh.apo(), h.dh.cxv());
        return true;
      }
      catch (Exception ex)
      {
        // Any exception during decryption or parsing becomes a localized error, and ex.Message
        // goes to the log.
        this.Error = Vars.Lang.GetString(h.dh.cxw());
        Vars.Log.AppendError(h.dh.cxl(), ex.Message);
        if (!silent)
          TalroVel.Sync.Utils.MsgBox.Error(this.Error);
        return false;
      }
    }

    internal TalroVel.Sync.Customer.CustomerInfo.UpdateStatus UpdateFromServer()
    {
      // Passes false to the UpdateFromServer(bool) overload.
      return this.UpdateFromServer(false);
    }
  }
}
