using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalroVel.Sync.Cache;
using TalroVel.Sync.External;
using TalroVel.Sync.Steam;
using TalroVel.Sync.Utils;
using Syroot.Windows.IO;

namespace TalroVel.Sync.Game;

/// <summary>
/// This class contains information about a game
/// </summary>
internal class GameInfo
{
    #region Fields

    private bool _isRFactor1Compatible;
    private bool _appIdFileExisted;
    private readonly bool _dediAppIdFileExisted = true;

    #endregion

    #region Properties

    /// <summary>
    /// Returns a <see cref="List{T}"/> of <see cref="string">simulator name</see>s for all supported games that were detected
    /// </summary>
    public List<string> SupportedGames { get; private set; }

    /// <summary>
    /// Returns a <see cref="List{T}"/> of the special folder names that are supported by the detected game
    /// </summary>  
    public List<string> SupportedSpecialFolders { get; private set; }

    /// <summary>
    /// Gets the <see cref="string">simulator</see> abbreviation.  
    /// Usually the first part of the <see cref="GameInfo.FileName">filename</see>.  
    /// Not the same as the directory of the game.  
    /// The <see cref="GameInfo.BaseFolder">base directory</see> is used for that
    /// </summary>
    public string Sim { get; private set; }

    /// <summary>
    /// Gets the title
    /// </summary>
    public string Title { get; private set; }
        
    /// <summary>
    /// Gets the <see cref="string">filename</see> (without a path)
    /// </summary>
    public string FileName { get; private set; }

    /// <summary>
    /// Gets the <see cref="FullFileName">full filename</see> 
    /// </summary>
    public string FullFileName { get; private set; }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating if the game can be started
    /// </summary>
    public bool CanBeStarted { get; private set; }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating if the game is already running
    /// </summary>
    public bool IsStarted { get; private set; }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating if the game was found
    /// </summary>
    public bool GameFound { get; private set; }

    /// <summary>
    /// Gets the Steam App Id of the game
    /// </summary>
    public string SteamAppId { get; private set; }

    /// <summary>
    /// Gets the Steam App Id of the game's dedicated server
    /// </summary>
    public string SteamDediAppId { get; private set; }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating if the game’s dedicated server can be started
    /// </summary>      
    public bool DediCanBeStarted { get; private set; }

    /// <summary>
    /// Gets the dedicated server filename without the path
    /// </summary>
    public string DediName { get; private set; }

    /// <summary>
    /// Gets the dedicated server <see cref="string">filename</see> including the path
    /// </summary>         
    public string DediFullname { get; private set; }

    /// <summary>
    /// Gets the owner’s base directory for storing his game data. This is where syncing happens
    /// </summary>
    public string BaseFolder { get; private set; }

    /// <summary>
    /// Gets the owner’s game <see cref="string">installation directory</see>
    /// </summary>
    public string InstallFolder { get; private set; }

    /// <summary>
    /// Gets the owner’s standard directory where he stores the player configuration as defined by the game
    /// </summary>
    public string UserDataDir { get; private set; }

    /// <summary>
    /// Gets the owner’s directory for storing downloadable content such as available skins, skinning, custom setups, AI lines, classification files and everything else that is used to customize the <see cref="GameInfo.Sim">sim</see> 
    /// </summary>
    public string CustomSkinsDir { get; private set; }

    /// <summary>
    /// Gets the game’s directory in My Documents
    /// </summary>
    public string DocumentsDir { get; private set; }

    /// <summary>
    /// Gets the game’s directory in Saved Games folder
    /// </summary>
    public string SavedGamesDir { get; private set; }

    /// <summary>
    /// Gets the external programs that were detected for the game
    /// </summary>
    public List<ExternalInfo> ExternalPrograms = new();

    /// <summary>
    /// Gets a <see cref="Dictionary{TKey,TValue}"/> containing all special folders including their paths where downloaded files should be stored within the <see cref="BaseFolder"/>
    /// </summary>
    public readonly Dictionary<string, string> SpecialFolders = new()
    {
        { h.dh.cby(), h.dh.zj() },
        { h.dh.cbz(), h.dh.zj() },
        { h.dh.cca(), h.dh.zj() },
        { h.dh.ccb(), h.dh.zj() }
    };

    /// <summary>
    /// Gets a <see cref="HashSet{T}"/> containing the file extensions for DediServer files in the game
    /// </summary>
    public HashSet<string> DediExtensionFilter = new();

    /// <summary>
    /// The index file that the <see cref="GameInfo.Sim">sim</see> uses
    /// </summary>
    public string GameIndexFile { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the <see cref="GameInfo.GameIndexFile"/> index file is found and valid
    /// </summary>
    public bool GameIndexFound { get; set; }

    /// <summary>
    /// Gets <see cref="GameInfo.GameIndexFile">gameinfo</see> file creation <see cref="DateTime">date</see>
    /// </summary>
    public DateTime GameIndexDate { get; private set; }

    /// <summary>
    /// The number of <see cref="int">days</see> after which the cached <see cref="GameInfo.GameIndexFile">gameinfo</see> file expires
    /// </summary>
    private readonly int GameIndexExpireDays = 60;
         
    #region ISI

    /// <summary>
    /// Gets a dictionary containing the available profiles for the game sim
    /// </summary>
    /// <remarks>
    /// A profile is a setting in the game that allows players to have different data like settings, vehicles, setups per profile
    /// </remarks>
    public Dictionary<string, GameProfileInfo> Profiles = new();

    /// <summary>
    /// Gets or sets a dictionary containing the available options for the game sim  
    /// </summary>
    public Dictionary<string, GameOptionInfo> Options = new();

    #endregion

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="GameInfo"/> class
    /// </summary>
    public GameInfo()
    {
        // An empty argument makes SetBaseFolder fall back to the global Vars.BaseFolder, so a new
        // instance inherits the last detected folder.
        SetBaseFolder(h.dh.zj());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GameInfo"/> class
    /// </summary>
    /// <param name="sSim">The <see cref="string">filename abbreviation</see> of the game</param>
    public GameInfo(string sSim, bool silent = false)
    {
        SetBaseFolder(h.dh.zj());
        // The caller's sim abbreviation is normalised to lower case and trimmed before detection,
        // because detectors compare it with exact string equality.
        this.GameFound = this.Detect(sSim.ToLowerInvariant().Trim(), silent);
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~GameInfo()
    {
        // Delete the app id file if it did not previously exist
        if (!this._appIdFileExisted && this.CanBeStarted)
        {
            this.RemoveAppIdFile();
        }

        // No dedicated-server app id file is created, so _dediAppIdFileExisted stays true and
        // none is removed.
        if (!this._dediAppIdFileExisted && this.DediCanBeStarted)
        {
            // The directory name of DediFullname is passed as a subfolder. RemoveAppIdFile
            // combines it with BaseFolder, and when DediFullname is rooted, Path.Combine keeps the
            // rooted path.
            this.RemoveAppIdFile(Path.GetDirectoryName(this.DediFullname));
        }
    }

    /// <summary>
    /// Creates a <see cref="GameInfo"/> object based on the <see cref="string">base directory</see>
    /// </summary>
    /// <param name="baseFolder">The <see cref="Path"/> to the game base directory</param>
    /// <param name="sim"> sim</param>
    /// <param name="silent"> disables warning boxes</param>
    /// <returns>A <see cref="GameInfo"/> object</returns>
    public static GameInfo CreateFromBaseFolder(string baseFolder, string sim = "", bool silent = false)
    {
        Vars.Log.Append(h.dh.ccc() + MethodBase.GetCurrentMethod().Name);
        var gi = new GameInfo();

        if (!Directory.Exists(baseFolder))
        {
            Vars.Log.Append($"{h.dh.ccd()}{baseFolder}{h.dh.cce()}");
            Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}");
            return gi;
        }

        // SetBaseFolder resets every detected field first, so Detect starts from a clean state on
        // the new folder.
        if (gi.SetBaseFolder(baseFolder))
        {
            gi.Detect(sim.Trim().ToLowerInvariant(), silent);
        }

        Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}");
        return gi;
    }

    /// <summary>
    /// Gets path to <see cref="BaseFolder">base directory</see> or to a <see cref="SpecialFolders">special directory</see> with an optional extra path
    /// </summary>
    /// <param name="sPath">An optional string with the path to the extra directory (Example: downloaded skins folder)</param>
    /// <returns><see cref="string">The path</see> to the <see cref="BaseFolder">base directory</see> or to a <see cref="SpecialFolders">special directory</see> </returns>
    /// <remarks>
    /// <example>GameInfo.GetBasePath("templates") == BaseFolder/templates</example>
    /// </remarks>
    public string GetBasePath(string sPath, bool bAddPath = true)
    {
        // A null or empty path is normalised so that the method returns the base folder itself.
        if (string.IsNullOrEmpty(sPath))
            sPath = h.dh.zj();

        var basePath = this.BaseFolder;
        var specialFolder = this.GetSpecialFolder(sPath);

        // If the path starts with a known special-folder key, resolution is rooted in that folder
        // instead of BaseFolder.
        if (specialFolder.Length > 0 && this.SpecialFolders.ContainsKey(specialFolder))
            basePath = this.SpecialFolders[specialFolder];

        {
            // needs to be done always in case any special folder names are supplied after drive letter or colon
            if (bAddPath)
                sPath = this.GetRelativePath(sPath);
        }

        // With bAddPath false, only the root, either the base or the special folder, is returned
        // and the remainder is ignored.
        if (bAddPath && sPath.Length > 0 && sPath != h.dh.zj())
            basePath = Path.Combine(basePath, sPath);

        return IOHelper.CorrectPath(basePath);
    }

    

    /// <summary>
    /// Checks whether game index file contains specified special folder
    /// </summary>
    /// <param name="sPath">Path to the folder</param>
    public bool ContainsSpecialFolder(string sPath)
    {
        return this.GetSpecialFolder(sPath).Length > 0;
    }

    /// <summary>
    /// Gets the special folder from an index file path
    /// </summary>
    /// <param name="sPath"><see cref="string"/> path to the master index file</param>
    /// <returns><see cref="string"/> containing the special folder</returns>
    public string GetSpecialFolder(string sPath)
    {
        if (!string.IsNullOrEmpty(sPath))
        {
            // The path is normalised before the split, so the first segment is compared lower-case
            // against the special-folder keys.
            sPath = IOHelper.CorrectPath(sPath, true);

            try
            {
                var str = sPath.Split(Path.DirectorySeparatorChar)[0].ToLowerInvariant();
                if (this.SpecialFolders.ContainsKey(str))
                    return str;
            }
            catch
            {
                // Any failure while splitting or looking up the segment is treated the same as
                // having no special folder.
                return string.Empty;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the path without any special folder name
    /// </summary>
    /// <param name="sPath"></param>
    /// <returns></returns>
    public string GetRelativePath(string sPath)
    {
        if (string.IsNullOrEmpty(sPath))
            return h.dh.zj();

        sPath = IOHelper.CorrectPath(sPath);

        // Remove drive letter and colon
        if (sPath.Length > 1 && sPath.Substring(1, 1).Equals(h.dh.ary()))
            sPath = sPath.Substring(3);

        // Remove leading separator characters if I should accidentally specify them in index AND from Options
        while (sPath.StartsWith($"{Path.DirectorySeparatorChar}"))
            sPath = sPath.Substring(1);

        var sfExtracted = this.GetSpecialFolder(sPath);

        // A path that is only the special folder name yields an empty relative path. Otherwise the
        // name and its following separator are removed, so "KEY\a\b" becomes "a\b".
        if (sfExtracted.Length > 0)
            sPath = sPath.Equals(sfExtracted, StringComparison.OrdinalIgnoreCase) ? h.dh.zj() : sPath.Substring(sfExtracted.Length + 1);

        return sPath;
    }

    /// <summary>
    /// Runs executable found in game’s <see cref="InstallFolder">base folder</see>
    /// </summary>
    /// <param name="execute">Executable file to start</param>
    /// <param name="args">optional arguments</param>
    /// <returns>True if process starts</returns>
    public bool Run(string execute, string args)
    {
        // Links are recognised only by prefix in IsLink, so they bypass the file-existence check.
        // A path that is neither an existing file nor a link shows an error and returns false.
        if (!File.Exists(execute) && !this.IsLink(execute))
        {
            MsgBox.Error(Vars.Lang.GetString(h.dh.cci(), Path.GetFileName(execute)));

            return false;
        }

        try
        {
            Process p = new Process();

            // Real files start from their own directory with shell execute, so relative resources
            // resolve. Links are passed whole for the shell to open.
            if (!this.IsLink(execute))
            {
                p.StartInfo.FileName = Path.GetFileName(execute);
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(execute);

                if (!string.IsNullOrEmpty(args))
                    p.StartInfo.Arguments = args;

                p.StartInfo.UseShellExecute = true;
            }
            else
            {
                p.StartInfo.FileName = execute;
            }

            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            // A link the shell handed to a running program counts as started. Otherwise a positive
            // process id is taken as success; reading Id throws when no new process was started,
            // and that case falls into the catch below.
            if (!p.Start() && this.IsLink(execute))
                return true;
            return p.Id > 0;
        }
        catch (Exception e)
        {
            MsgBox.Error(Vars.Lang.GetString(h.dh.ccg(), execute), e.Message);            
            Vars.Log.AppendError(h.dh.cch(), e.Message);
        }

        return false;
    }

    /// <summary>
    /// Detects default or installed games based on properties set in <see cref="SupportedGames"/> and on what is detected on the system
    /// </summary>
    /// <param name="sSim">The game filename abbreviation to detect</param> 
    /// <param name="silent">Silences warning boxes</param> 
    public bool Detect(string sSim = "", bool silent = false)
    {
        Vars.Log.Append(h.dh.ccj());

        var bResult = false;
        sSim = sSim.ToLowerInvariant().Trim();
        this.GameFound = false;
        if (sSim.Length > 0)
            Vars.Log.Append($"{h.dh.cck()}{sSim}");
        else
            Vars.Log.Append(h.dh.ccl());

        var detectSupportedGamesAndMethods = DetectSupportedGamesAndMethods(sSim);
        foreach (var supportedGame in detectSupportedGamesAndMethods)
        {
            // The app ids are reset before each detector runs, so an id left by a detector that
            // returned false does not carry over to the next one. Other fields such as Title or
            // DediExtensionFilter are not reset here.
            SteamAppId = h.dh.zj();
            SteamDediAppId = h.dh.zj();

            // Detectors run in reflection order and the first one that returns true wins. Their
            // order is therefore not under the code's control, which matters where two detectors
            // test the same file, as the GSC and GSC2013 detectors do.
            bResult = (bool)supportedGame.Invoke(this, null);
            if (bResult)
                break;
        }

        if (bResult == false)
        {
            Vars.Log.Append(h.dh.ccm());
            FormHelper.Info_SetMessage(Vars.Lang.GetString(h.dh.ccn()));

            if (silent == false)
                MsgBox.Error(Vars.Lang.GetString(h.dh.ccn()));

            Vars.Log.Append(h.dh.cco());
            
            return false;
        }

        // The order of these steps matters. Special folders must be resolved first, because the
        // detectors may have moved BaseFolder and the folder paths are compared against it.
        // Profiles and options need the final BaseFolder, and the filename check needs the final
        // InstallFolder.
        this.CheckAndFixSpecialFolders();

        this.SetupISIGames();

        this.CheckAndFixGameFilenames();

        this.CheckGameIndex();

        this.LogDetectedSim();

        if (Settings.Get(h.dh.aku(), true))
            this.DetectExternals();

        // The detected base folder is published globally. The parameterless SetBaseFolder falls
        // back to it, and the Marcas detector reads its executable from this global value rather
        // than from BaseFolder.
        Vars.BaseFolder = this.BaseFolder;
        this.GameFound = true;
        Vars.Log.Append(h.dh.cco());

        return GameFound;
    }
    /// <summary>
    /// Returns the title of the detected simulator
    /// </summary>
    /// <returns><see cref="string"/></returns>
    /// <remarks>Needed to set the gameinfo object within talrovel</remarks>
    public override string ToString()
    {
        if (!this.GameFound)
            return h.dh.cap();

        return this.Title;
    }

    /// <summary>
    /// Checks if the path of file is in any of the subdirectories within the game file location
    /// </summary>
    /// <param name="sFilePath">The <see cref="string"/> path</param>
    /// <returns>The check result <see cref="bool"/></returns>
    public bool InGameFolder(string sFilePath)
    {
        var sep = $"{Path.DirectorySeparatorChar}";

        sFilePath = IOHelper.CorrectPath(sFilePath);

        // Rejects paths that could leave the game tree: any containing the h.dh.ary() separator,
        // rooted ones, and those starting with or containing the h.dh.aau() or h.dh.aas()
        // segments.
        if (sFilePath.Contains(h.dh.ary()) ||
            sFilePath.StartsWith($"{h.dh.aau()}{sep}") ||
            sFilePath.StartsWith($"{h.dh.aas()}{sep}") ||
            sFilePath.StartsWith(sep) ||
            sFilePath.Contains($"{sep}{h.dh.aas()}"))
            return false;

        // A path that names a special folder the detected game does not support is outside the
        // game.
        if (ContainsSpecialFolder(sFilePath) && !SupportedSpecialFolders.Contains(GetSpecialFolder(sFilePath)))
            return false;

        var filePathFromGameIndex = this.GetBasePath(sFilePath);
        var fi = new FileInfo(filePathFromGameIndex);

        if (!fi.Exists)
            return false;

        // The resolved file must exist and its full path must match the combined path ignoring
        // case. This filters out paths that only resolve through normalisation.
        if (!fi.FullName.Equals(filePathFromGameIndex, StringComparison.OrdinalIgnoreCase))
            return false;

        return true;
    }

    /// <summary>
    /// Checks and attempts to fix, the path to files on e.g. indexer site to match what is actually on the disk
    /// </summary>
    /// <param name="sPath">The path to check</param>
    /// <returns><see cref="string"/> containing the <see cref="string"/> to be searched</returns>
    /// <remarks>
    /// In index it can look like: c:\testfolder\something.enc, but the same file under 'special folders' looks like special (key,value) = character,path): Decal=\Temp, c:\testfolder\Temp\something.enc.
    /// To search for the file within game folders, we need to strip it to Temp\something.enc
    /// Displaying in GUI, the file should like:
    /// DECAL\something.enc or TEMP\something.enc
    /// </remarks>
    public string GetIndexShortPath(string sPath)
    {
        sPath = IOHelper.CorrectPath(sPath, false);

        // A path containing the h.dh.ary() separator is treated as absolute. It is shortened to
        // the special-folder key plus the remainder when it lies under a supported folder, and is
        // otherwise returned unchanged.
        if (sPath.Contains(h.dh.ary()))
        {
            foreach (var specialFolder in this.SupportedSpecialFolders)
            {
                var skinDir = this.SpecialFolders[specialFolder];
                if (sPath.StartsWith(skinDir, StringComparison.OrdinalIgnoreCase))
                    return Path.Combine(specialFolder, sPath.Substring(skinDir.Length).Trim(Path.DirectorySeparatorChar));
            }

            return (sPath);
        }

        // A bare filename with no separator is placed under the base-folder special key.
        if (!sPath.Contains(Path.DirectorySeparatorChar))
            return (Path.Combine(h.dh.cbz(), sPath));

        if (sPath.Length == 0)
            return (sPath);

        // The result of this call is discarded, so the path is returned unchanged.
        this.ContainsSpecialFolder(sPath);

        return (sPath);
    }

    private List<MethodInfo> DetectSupportedGamesAndMethods(string simToDetect = "")
    {
        this.SupportedGames = new List<string>();
        var methods = new List<MethodInfo>();
        // Detection is driven by reflection: every private, parameterless instance method whose
        // name starts with the prefix of the Is_ methods and that returns bool counts as a
        // supported game. Adding a new Is_ method is enough to register it, and
        // renaming one changes both the detection key and the entry in SupportedGames.
        var classMethodInfos = this.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.OptionalParamBinding);

        string prefix = nameof(Is_ACTC).Substring(0, 3);
        foreach (var methodInfo in classMethodInfos)
        {
            if (methodInfo.Name.StartsWith(prefix) && methodInfo.GetParameters().Length == 0 && methodInfo.ReturnType == typeof(bool))
            {
                // An empty simToDetect selects every detector. Otherwise only the method whose
                // name equals the prefix plus the sim, compared case-insensitively, is returned.
                // SupportedGames is filled either way, so it always lists every detector.
                if (simToDetect.Length == 0 || (simToDetect.Length > 0 && methodInfo.Name.Equals(prefix + simToDetect, StringComparison.OrdinalIgnoreCase)))
                {
                    methods.Add(methodInfo);
                }

                // Substring(3) assumes the prefix is three characters long, so "Is_RFactor2"
                // becomes "rfactor2". A longer or shorter prefix would cut the names wrongly.
                this.SupportedGames.Add(methodInfo.Name.ToLowerInvariant().Substring(3));
            }
        }

        return methods;
    }

    private void CheckGameIndex()
    {
        this.GameIndexFile = Sim;
        this.GameIndexFound = true;

        // The cache date is read only when the cached index has not expired after
        // GameIndexExpireDays (60). Otherwise the date stays at DATE_ZERO from SetBaseFolder.
        if (!CacheLocal.IsExpired(GameIndexFile, GameIndexExpireDays))
            this.GameIndexDate = CacheLocal.CacheDate(GameIndexFile);

        // A missing date or one in the future marks the index as not found and clears its name.
        if (this.GameIndexDate == Vars.DATE_ZERO || this.GameIndexDate > DateTime.UtcNow)
        {
            this.GameIndexFile = h.dh.zj();
            this.GameIndexFound = false;
        }
    }

    private void SetupISIGames()
    {
        if (this._isRFactor1Compatible)
        {
            // ISI-style titles keep user data in the VirtualStore copy when installed under
            // Program Files with UAC on. A nested folder named after the sim is preferred when it
            // exists.
            this.UserDataDir = this.GetVirtualStoreBaseFolder();

            if (!this.UserDataDir.Equals(this.BaseFolder, StringComparison.OrdinalIgnoreCase) && IOHelper.DirExists(Path.Combine(this.UserDataDir, Sim)))
                this.UserDataDir = Path.Combine(this.UserDataDir, Sim);

            this.UserDataDir = Path.Combine(this.UserDataDir, h.dh.ccr());
            this.ISIPopulateProfiles(this.UserDataDir);
            this.ISIOptions();
            return;
        }

        // The sim selected by h.dh.ccs() gets the same layout, but its profiles use the h.dh.cct()
        // extension for both player and multiplayer files.
        if (this.Sim == h.dh.ccs())
        {
            this.UserDataDir = this.GetVirtualStoreBaseFolder();

            if (!this.UserDataDir.Equals(this.BaseFolder, StringComparison.OrdinalIgnoreCase) && IOHelper.DirExists(Path.Combine(this.UserDataDir, Sim)))
                this.UserDataDir = Path.Combine(this.UserDataDir, Sim);

            this.UserDataDir = Path.Combine(this.UserDataDir, h.dh.ccr());
            this.ISIPopulateProfiles(this.UserDataDir, h.dh.cct(), h.dh.cct());
            this.ISIOptions();
        }
    }

    private void CheckAndFixGameFilenames()
    {
        if (FileName.Length > 0)
        {
            // Links are kept as they are. Names of real files are made absolute under
            // InstallFolder and are cleared together with the start flag when the file is missing.
            this.FullFileName = this.IsLink(this.FileName) ? this.FileName : Path.Combine(this.InstallFolder, this.FileName);

            // Detectors that store a Steam launch link in FileName skip this existence check,
            // which is why CanBeStarted is computed from the real executable in those detectors.
            if (!this.IsLink(this.FileName) && !IOHelper.FileExists(this.FullFileName))
            {
                this.FullFileName = h.dh.zj();
                this.FileName = h.dh.zj();
                this.CanBeStarted = false;
            }
        }

        // This mirrors the game check for the dedicated server, which needs DediName to be
        // non-null. Every path through SetBaseFolder sets it to an empty string.
        if (DediName.Length > 0)
        {
            this.DediFullname = this.IsLink(this.DediName) ? this.DediName : Path.Combine(this.InstallFolder, this.DediName);

            if (!this.IsLink(this.DediName) && !IOHelper.FileExists(this.DediFullname))
            {
                this.DediFullname = h.dh.zj();
                this.DediName = h.dh.zj();
                this.DediCanBeStarted = false;
            }
        }
    }

    private void LogDetectedSim()
    {
        Vars.Log.Append(h.dh.ccu());
        Vars.Log.Append($"{h.dh.bss()}{Sim}");
        Vars.Log.Append($"{h.dh.ccv()}{Title}");
        Vars.Log.Append($"{h.dh.ccw()}{FileName}");
        Vars.Log.Append($"{h.dh.ccx()}{FullFileName}");
        Vars.Log.Append($"{h.dh.ccy()}{CanBeStarted}");

        if (!string.IsNullOrEmpty(SteamAppId))
            Vars.Log.Append($"{h.dh.ccz()}{SteamAppId}");

        if (this.DediCanBeStarted)
        {
            Vars.Log.Append($"{h.dh.cda()}{DediName}");
            Vars.Log.Append($"{h.dh.cdb()}{DediFullname}");
            Vars.Log.Append($"{h.dh.cdc()}{DediCanBeStarted}");

            if (!string.IsNullOrEmpty(SteamDediAppId))
                Vars.Log.Append($"{h.dh.cdd()}{SteamDediAppId}");

            if (this.DediExtensionFilter.Count > 0)
            {
                Vars.Log.Append(h.dh.cde());
                foreach (var se in this.DediExtensionFilter)
                    Vars.Log.Append($"{h.dh.acb()}{se}");
            }
        }

        Vars.Log.Append($"{h.dh.cdf()}{InstallFolder}");
        Vars.Log.Append($"{h.dh.bsr()}{BaseFolder}");
        Vars.Log.Append($"{h.dh.cdg()}{UserDataDir}");
        Vars.Log.Append($"{h.dh.cdh()}{CustomSkinsDir}");
        Vars.Log.Append($"{h.dh.cdi()}{DocumentsDir}");
        Vars.Log.Append($"{h.dh.cdj()}{SavedGamesDir}");

        if (this.GameIndexFound)
        {
            Vars.Log.Append($"{h.dh.cdk()}{this.GameIndexFile}");
            Vars.Log.Append($"{h.dh.cdl()}{this.GameIndexDate}");
            Vars.Log.Append($"{h.dh.cdm()}{this.GameIndexExpireDays}");
        }

        if (this.Profiles.Count > 0)
        {
            Vars.Log.Append(h.dh.cdn());
            foreach (var profile in this.Profiles)
                Vars.Log.Append($"{h.dh.acb()}{profile.Key}{h.dh.ary()}{profile.Value}");
        }

        if (Options.Count > 0)
        {
            Vars.Log.Append(h.dh.cdo());
            foreach (var option in Options)
                Vars.Log.Append($"{h.dh.acb()}{option.Key}{h.dh.ary()}{option.Value}");
        }
    }

    private void CheckAndFixSpecialFolders()
    {
        // Iterates over a copy of the keys, because the loop writes to SpecialFolders and changing
        // a dictionary while enumerating its own Keys would throw.
        foreach (var sf in this.SpecialFolders.Keys.ToList())
        {
            var val = h.dh.zj();

            if (sf == h.dh.cby())
                val = this.CustomSkinsDir;
            else if (sf == h.dh.cbz())
                val = this.BaseFolder;
            else if (sf == h.dh.ccb())
                val = this.DocumentsDir;
            else if (sf == h.dh.cca())
                val = this.SavedGamesDir;

            // A special folder other than the base-folder key that still equals BaseFolder was
            // never set by the detector. It is then redirected to an upper-case subfolder inside
            // BaseFolder, and it is not marked as supported. For example, if DocumentsDir equals
            // C:\Game, it becomes C:\Game\ followed by the key in upper case.
            if (sf != h.dh.cbz() && val.Equals(this.BaseFolder, StringComparison.OrdinalIgnoreCase))
            {
                this.SpecialFolders[sf] = Path.Combine(val, sf.ToUpperInvariant());

                if (sf == h.dh.cby())
                    this.CustomSkinsDir = Path.Combine(val, sf.ToUpperInvariant());
                else if (sf == h.dh.ccb())
                    this.DocumentsDir = Path.Combine(val, sf.ToUpperInvariant());
                else if (sf == h.dh.cca())
                    this.SavedGamesDir = Path.Combine(val, sf.ToUpperInvariant());
            }
            else
            {
                // Only folders the detector pointed elsewhere, plus the base-folder key itself,
                // count as supported. InGameFolder and GetIndexShortPath consult only these.
                this.SupportedSpecialFolders.Add(sf);
                this.SpecialFolders[sf] = val;
            }
        }
    }

    #region Detect

    private void DetectExternals()
    {
        this.FindExternal(h.dh.cdp(), new[] { h.dh.cdq() }, h.dh.cdr());
        this.FindExternal(h.dh.cds(), new string[0]);
        this.FindExternal(h.dh.cdt(), new[] { h.dh.cdu() }, arguments: h.dh.cdv());
        this.FindExternal(h.dh.cdw(), new[] { h.dh.cdx() });
        this.FindExternal(h.dh.cdy(), new[] { h.dh.cdx(), h.dh.cdz() });
        this.FindExternal(h.dh.cea(), new[] { h.dh.ceb() });
        this.FindExternal(h.dh.cec(), new[] { h.dh.ceb() });
        this.FindExternal(h.dh.ced(), new[] { h.dh.cee(), h.dh.cef() }, h.dh.cee());
        this.FindExternal(h.dh.ceg(), new[] { h.dh.ceh() }, Path.Combine(h.dh.cei(), h.dh.ceh()));
    }

    /// <summary>
    /// Search order is BaseFolder, then InstallFolder, then the x86 and then x64 Program Files
    /// subfolder, and finally each search subfolder under the base and then the install folder. The
    /// first match wins.
    /// </summary>
    private bool FindExternal(string filename, string[] searchFolder, string programFilesFolder = "", string arguments = "")
    {
        Vars.Log.Append($"{h.dh.ccc()}{MethodBase.GetCurrentMethod().Name}{h.dh.abj()}{filename}");

        var retVal = h.dh.zj();

        programFilesFolder = programFilesFolder.Trim();
        arguments = arguments.Trim();

        bool inBaseFolder;

        if (InBaseFolder(filename))
            retVal = Path.Combine(this.BaseFolder, filename);
        else if (InInstallFolder(filename))
            retVal = Path.Combine(this.InstallFolder, filename);
        else if (programFilesFolder.Length > 0)
        {
            string programFiles_x64;
            string programFiles_x86;

            try
            {
                programFiles_x86 = KnownFolders.ProgramFilesX86.Path;
            }
            catch
            {
                programFiles_x86 = Environment.ExpandEnvironmentVariables(h.dh.cej());
            }

            try
            {
                programFiles_x64 = KnownFolders.ProgramFilesX64.Path;
            }
            catch
            {
                programFiles_x64 = Environment.ExpandEnvironmentVariables(h.dh.cek());
            }

            // When KnownFolders fails, the fallback expands an environment-variable string. If the
            // expansion comes back unchanged, the variable was unset, and that root is skipped.
            if (!programFiles_x86.Equals(h.dh.cej(), StringComparison.OrdinalIgnoreCase) && IOHelper.FileExists(Path.Combine(programFiles_x86, programFilesFolder, filename)))
                retVal = Path.Combine(programFiles_x86, programFilesFolder, filename);

            if (retVal.Length == 0 && !programFiles_x64.Equals(h.dh.cek(), StringComparison.OrdinalIgnoreCase) && IOHelper.FileExists(Path.Combine(programFiles_x64, programFilesFolder, filename)))
                retVal = Path.Combine(programFiles_x64, programFilesFolder, filename);
        }

        if (retVal.Length == 0 && searchFolder.Length != 0)
            foreach (var sf in searchFolder)
            {
                inBaseFolder = InBaseFolder(Path.Combine(sf, filename));

                if (inBaseFolder)
                    retVal = Path.Combine(this.BaseFolder, sf, filename);
                else if (InInstallFolder(Path.Combine(sf, filename)))
                    retVal = Path.Combine(this.InstallFolder, sf, filename);
                else retVal = h.dh.zj();

                if (retVal == h.dh.zj())
                    continue;

                break;
            }

        if (retVal != h.dh.zj())
        {
            var ei = new ExternalInfo
            {
                IsStartupUtil = true,
                FullFilename = retVal,
                Name = Path.GetFileNameWithoutExtension(retVal)
            };

            if (arguments != h.dh.zj())
                ei.Arguments = arguments;

            // Contains uses ExternalInfo's equality, so repeated detection does not add duplicates
            // only if that type defines equality by value.
            if (!this.ExternalPrograms.Contains(ei))
            {
                Vars.Log.Append(h.dh.cel() + ei.FullFilename + h.dh.cem());
                this.ExternalPrograms.Add(ei);
            }

            Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}{h.dh.cen()}");
            return true;
        }

        Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}{h.dh.ceo()}");
        return false;
    }

    #endregion

    /// <summary>
    /// Sets (and resets) the base folder to a directory
    /// </summary>
    /// <param name="baseFolder"><see cref="string"/> containing a directory containing a game</param>
    public bool SetBaseFolder(string baseFolder = "")
    {
        // Resets every detection result to defaults rooted at the base folder. Every directory
        // starts equal to BaseFolder, and CheckAndFixSpecialFolders relies on that equality to
        // tell which folders a detector never set.
        Vars.Log.Append(h.dh.ccc() + MethodBase.GetCurrentMethod().Name);

        // An empty or null argument uses the global base folder without checking that it exists. A
        // non-empty argument must already exist, or the method returns false and leaves the
        // current state untouched.
        if (string.IsNullOrEmpty(baseFolder))
            baseFolder = Vars.BaseFolder;
        else
        {
            var exists = Directory.Exists(baseFolder);

            if (!exists)
            {
                Vars.Log.Append($"{h.dh.cep()}{baseFolder}");
                Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}");
                return false;
            }
        }

        // SupportedSpecialFolders is recreated here rather than cleared, so lists handed out
        // earlier keep their old contents.
        this.SupportedSpecialFolders = new List<string>();
        this.BaseFolder = baseFolder;
        this.InstallFolder = this.BaseFolder;
        this.CustomSkinsDir = this.BaseFolder;
        this.DocumentsDir = this.BaseFolder;
        this.SavedGamesDir = this.BaseFolder;
        this.UserDataDir = this.BaseFolder;
        Sim = h.dh.zj();
        this.Title = h.dh.zj();
        this.FileName = h.dh.zj();
        this.FullFileName = h.dh.zj();
        this.CanBeStarted = false;
        IsStarted = false;
        this.GameFound = false;
        this.GameIndexFile = h.dh.zj();
        this.GameIndexFound = false;
        this.GameIndexDate = Vars.DATE_ZERO;
        this.ExternalPrograms.Clear();
        this.DediExtensionFilter.Clear();
        this.DediCanBeStarted = false;
        this.DediName = h.dh.zj();
        this.DediFullname = h.dh.zj();
        this.SteamAppId = h.dh.zj();
        this.SteamDediAppId = h.dh.zj();
        // _isRFactor1Compatible must be cleared here, or an earlier detection would make
        // SetupISIGames treat the next game as ISI-based.
        this._appIdFileExisted = true;
        this._isRFactor1Compatible = false;
        this.Profiles.Clear();
        this.Options.Clear();
        
        Vars.Log.Append($"{h.dh.ccf()}{MethodBase.GetCurrentMethod().Name}");

        return true;
    }

    private string FixPath(string sPath)
    {
        var s = $"{Path.DirectorySeparatorChar}";
        sPath = sPath.Trim();
        // Appends one trailing separator, leaving empty strings alone, so "C:\a" and "C:\a\"
        // compare equal.
        return sPath.EndsWith(s) || sPath.Length <= 0 ? sPath : $"{sPath}{s}";
    }

    private bool IsLink(string sPath)
    {
        sPath = sPath.ToLowerInvariant().Trim();

        if (sPath.StartsWith(h.dh.byb()) || sPath.StartsWith(h.dh.ceq()))
            return true;

        return false;
    }

    private string GetVirtualStoreBaseFolder()
    {
        var retVal = this.BaseFolder;

        var programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        // The substring test ignores case and does not check path boundaries, so a base folder
        // that merely contains the Program Files path also matches.
        if (this.BaseFolder.ToLowerInvariant().Contains(programFilesFolder.ToLowerInvariant())
            && UacHelper.IsReallyVista && UacHelper.IsUacEnabled)
        {
            var virtualStoreAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), h.dh.cer());

            var pfName = programFilesFolder.Substring(programFilesFolder.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            // This is the part of BaseFolder after the first separator at or beyond the length of
            // the Program Files path, that is, the path relative to Program Files.
            var pfPath = this.BaseFolder.Substring(this.BaseFolder.IndexOf(Path.DirectorySeparatorChar, programFilesFolder.Length) + 1);

            // The VirtualStore location is used only when the install folder itself has neither
            // the user-data directory nor the h.dh.ces() file.
            if (!IOHelper.DirExists(Path.Combine(retVal, h.dh.ccr())) && !IOHelper.FileExists(Path.Combine(retVal, h.dh.ces())))
                retVal = Path.Combine(virtualStoreAppDataFolder, Path.Combine(pfName, pfPath));
        }

        return retVal;
    }

    private bool CheckAppIdFileExists(string subfolder = "")
    {
        // The subfolder check result is discarded. Only the base-folder file decides the return
        // value.
        if (subfolder.Length > 0)
            InBaseFolder(Path.Combine(subfolder, h.dh.cet()));

        return InBaseFolder(h.dh.cet());
    }

    /// <summary>
    /// Writes the app id into the base or sub folder unless it already exists. Failures are only
    /// logged and the method returns false.
    /// </summary>
    private bool CreateAppIdFile(string appId, string subfolder = "")
    {
        if (CheckAppIdFileExists(subfolder))
            return true;

        try
        {
            var appIdPath = this.BaseFolder;
            if (subfolder.Length > 0)
                appIdPath = Path.Combine(this.BaseFolder, subfolder);

            File.WriteAllText(Path.Combine(appIdPath, h.dh.cet()), appId);
            return true;
        }
        catch (Exception e)
        {
            Vars.Log.AppendError(h.dh.ceu(), e.Message);
        }

        return false;
    }

    private bool RemoveAppIdFile(string subfolder = "")
    {
        // A file that existed before detection is never deleted. Only files this instance may have
        // created are removed.
        if (!this._appIdFileExisted)
        {
            var appIdFile = Path.Combine(this.BaseFolder, h.dh.cet());

            if (subfolder.Length > 0)
                appIdFile = Path.Combine(this.BaseFolder, subfolder, h.dh.cet());

            return IOHelper.FileDelete(appIdFile);
        }

        return true;
    }

    private bool InBaseFolder(string sFilename) { return (IOHelper.FileExists(IOHelper.CorrectPath(Path.Combine(this.BaseFolder, sFilename)))); }

    private bool InInstallFolder(string sFilename) { return IOHelper.FileExists(IOHelper.CorrectPath(Path.Combine(this.InstallFolder, sFilename))); }

    #region ISI Games

    private void ISIPopulateProfiles(string path) => this.ISIPopulateProfiles(path, h.dh.cev(), h.dh.cew());

    private void ISIPopulateProfiles(string path, string plrExt, string multiplayerExt)
    {
        this.Profiles.Clear();

        if (IOHelper.DirExists(path))
        {
            // A subfolder counts as a profile only when it holds a player file named after the
            // folder plus plrExt. The multiplayer file is optional.
            foreach (var dir in Directory.GetDirectories(path))
            {
                var potentialPlrFile = Path.GetFileName(dir) + plrExt;
                if (IOHelper.FileExists(Path.Combine(dir, potentialPlrFile)))
                {
                    var profile = new GameProfileInfo(Path.GetFileName(dir), Path.Combine(dir, potentialPlrFile));
                    if (IOHelper.FileExists(Path.Combine(dir, h.dh.cex() + multiplayerExt)))
                        profile.MultiplayerFile = Path.Combine(dir, h.dh.cex() + multiplayerExt);

                    // Add throws on duplicate keys. Profile names come from distinct directory
                    // names, so they collide only if GameProfileInfo changes the name.
                    this.Profiles.Add(profile.ProfileName, profile);
                }
            }
        }
    }

    /// <summary>
    /// Add throws if a key is already present. This is safe after SetBaseFolder has cleared
    /// Options, but not if it is called twice in one detection.
    /// </summary>
    private void ISIOptions()
    {
        this.Options.Add(h.dh.cey(), new GameOptionInfo(h.dh.cey(), h.dh.cez(), true, false));

        this.Options.Add(h.dh.cfa(), new GameOptionInfo(h.dh.cfa(), h.dh.cfb(), false, false, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
        this.Options.Add(h.dh.cfc(), new GameOptionInfo(h.dh.cfc(), h.dh.cfd(), true, false, GameOptionInfo.InfoType.Server));
    }

    #endregion

    #region Guess games

    //! ACTC
    private bool Is_ACTC()
    {
        if (InBaseFolder(h.dh.cfe()) || Sim == h.dh.cff())
        {
            Vars.Log.Append(h.dh.cfg());
            Sim = h.dh.cff();
            this.Title = h.dh.cfh();
            this.FileName = h.dh.cfe();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cfj();
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cfh());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! ACTC3
    private bool Is_ACTC3()
    {
        if (InBaseFolder(h.dh.cfk()) && InBaseFolder(h.dh.cfl()) || Sim == h.dh.cfm())
        {
            Vars.Log.Append(h.dh.cfn());
            Sim = h.dh.cfm();
            this.Title = h.dh.cfo();
            this.FileName = h.dh.cfk();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cfp();
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cfq());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! ARCA
    private bool Is_ARCA()
    {
        if (InBaseFolder(h.dh.cfr()) || Sim == h.dh.cfs())
        {
            Vars.Log.Append(h.dh.cft());
            Sim = h.dh.cfs();
            this.Title = h.dh.cfu();
            this.FileName = h.dh.cfr();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cfv();
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cfu());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! Automobilista 1
    private bool Is_Automobilista()
    {
        if (InBaseFolder(h.dh.cfw()) || Sim == h.dh.cfx())
        {
            Vars.Log.Append(h.dh.cfy());
            Sim = h.dh.cfx();
            this.Title = h.dh.cfz();
            this.FileName = h.dh.cfw();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cga();
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cfz());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! Automobilista 2
    private bool Is_Automobilista2()
    {
        if (InBaseFolder(h.dh.cgb()) || Sim == h.dh.cgc())
        {
            Vars.Log.Append(h.dh.cgd());
            Sim = h.dh.cgc();
            this.Title = h.dh.cge();
            this.FileName = h.dh.cgb();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cge());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! Assetto Corsa 1
    private bool Is_AssettoCorsa()
    {
        if (InBaseFolder(h.dh.cgf()) || InBaseFolder(h.dh.cgg()) || InBaseFolder(h.dh.cgh()) || Sim == h.dh.cgi())
        {
            Vars.Log.Append(h.dh.cgj());
            Sim = h.dh.cgi();
            this.Title = h.dh.cgk();
            this.SteamAppId = h.dh.cgl();
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cgk());

            // When the Steam executable is present, the game is launched through a Steam link
            // built from the app id, and an app id file is created so that direct starts work.
            if (InBaseFolder(h.dh.cgf()))
            {
                this._appIdFileExisted = this.CheckAppIdFileExists();
                if (!this._appIdFileExisted)
                    this.CreateAppIdFile(this.SteamAppId); // No error feedback needed

                this.FileName = h.dh.cgm() + this.SteamAppId;
                this.CanBeStarted = InInstallFolder(h.dh.cgf());

                // dedicated server
                if (InBaseFolder(Path.Combine(h.dh.cgn(), h.dh.cgg())))
                {
                    this.SteamDediAppId = h.dh.cgo();
                    this.DediName = h.dh.cgm() + this.SteamDediAppId;
                    this.DediCanBeStarted = InInstallFolder(Path.Combine(h.dh.cgn(), h.dh.cgg()));
                }
            }
            else
            {
                this.CanBeStarted = false;

                if (InBaseFolder(h.dh.cgg()))
                {
                    this.DediName = h.dh.cgg();
                    this.DediCanBeStarted = InInstallFolder(this.DediName);
                }
                else if (InBaseFolder(h.dh.cgh()))
                {
                    this.DediName = h.dh.cgh();
                    this.DediCanBeStarted = InInstallFolder(this.DediName);
                }
            }

            return true;
        }

        return false;
    }
    //! Assetto Corsa Competizione
    private bool Is_ACC()
    {
        if (InBaseFolder(h.dh.cgp()) || Sim == h.dh.cgq())
        {
            Vars.Log.Append(h.dh.cgr());
            Sim = h.dh.cgq();
            this.Title = h.dh.cgs();
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cgs());
            this.SteamAppId = h.dh.cgt();
            this._appIdFileExisted = this.CheckAppIdFileExists();
            if (!this._appIdFileExisted)
                this.CreateAppIdFile(this.SteamAppId); // No error feedback needed

            this.FileName = h.dh.cgm() + this.SteamAppId;
            this.CanBeStarted = InInstallFolder(h.dh.cgp());

            // dedicated server
            if (InBaseFolder(Path.Combine(h.dh.cgn(), h.dh.cgu())))
            {
                this.DediName = Path.Combine(h.dh.cgn(), h.dh.cgu());
                this.DediCanBeStarted = InInstallFolder(Path.Combine(h.dh.cgn(), h.dh.cgu()));
            }
            return true;
        }

        return false;
    }
    //! Assetto Corsa EVO
    private bool Is_AC_Evo()
    {
        if (InBaseFolder(h.dh.cgv()) || Sim == h.dh.cgw())
        {
            Vars.Log.Append(h.dh.cgx());
            Sim = h.dh.cgw();
            this.Title = h.dh.cgy();
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cgz());
            this.SavedGamesDir = Path.Combine(Vars.UserSavedGames, h.dh.cgz());
            this.SteamAppId = h.dh.cha();
            this._appIdFileExisted = this.CheckAppIdFileExists();
            if (!this._appIdFileExisted)
                this.CreateAppIdFile(this.SteamAppId); // No error feedback needed

            this.FileName = h.dh.cgm() + this.SteamAppId;
            this.CanBeStarted = InInstallFolder(h.dh.cgv());
            return true;
        }

        return false;
    }
    //! Digital Combat Simulator World
    private bool Is_DCS()
    {
        if (InBaseFolder(h.dh.chb()) && InBaseFolder(h.dh.chc()) || (InBaseFolder(Path.Combine(h.dh.chd(), h.dh.chb())) && InBaseFolder(Path.Combine(h.dh.chd(), h.dh.chc())) || Sim == h.dh.che()))
        {
            Vars.Log.Append(h.dh.chf());
            Sim = h.dh.che();
            this.Title = h.dh.chg();

            // When the chosen folder is the inner install directory, detection moves up to its
            // parent so that BaseFolder is the outer folder.
            if (this.BaseFolder.ToLowerInvariant().EndsWith(h.dh.chd())) //on Steam can be base folder
                this.BaseFolder = Directory.GetParent(this.BaseFolder).FullName;

            this.InstallFolder = Path.Combine(this.BaseFolder, h.dh.chd());
            this.SavedGamesDir = Path.Combine(Vars.UserSavedGames, h.dh.chg());
            if (File.Exists(Path.Combine(this.BaseFolder, h.dh.chh())))
            {
                // A recognised channel name in the file changes the Saved Games folder to
                // h.dh.chl() plus the channel.
                var dcsChannel = File.ReadAllText(Path.Combine(this.BaseFolder, h.dh.chh())).Trim();
                if (dcsChannel.Equals(h.dh.chi(), StringComparison.OrdinalIgnoreCase) || dcsChannel.Equals(h.dh.chj(), StringComparison.OrdinalIgnoreCase))
                {
                    Vars.Log.Append($"{h.dh.chk()}{dcsChannel}");
                    this.SavedGamesDir = Path.Combine(Vars.UserSavedGames, $"{h.dh.chl()}{dcsChannel}");
                }
            }

            this.FileName = h.dh.chm();
            this.CanBeStarted = InInstallFolder(this.FileName);

            // The game executable is reused as DediName so that the dedicated-server options are
            // shown.
            this.DediName = h.dh.chm(); //Doesn't exist but we need something for the options to be visible
            this.DediCanBeStarted = InInstallFolder(this.DediName);

            this.Options.Add(h.dh.chn(), new GameOptionInfo(h.dh.chn(), h.dh.cho(), false, true, GameOptionInfo.InfoType.Client));
            this.Options.Add(h.dh.chp(), new GameOptionInfo(h.dh.chq(), h.dh.chr(), false, true, GameOptionInfo.InfoType.Client));
            this.Options.Add(h.dh.chs(), new GameOptionInfo(h.dh.cht(), h.dh.chu(), false, true, GameOptionInfo.InfoType.Client));
            this.Options.Add(h.dh.chv(), new GameOptionInfo(h.dh.chv(), h.dh.chw(), false, true, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
            this.Options.Add(h.dh.chx(), new GameOptionInfo(h.dh.chx(), h.dh.chy(), false, true, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
            //Dedi features
            this.Options.Add(h.dh.chz(), new GameOptionInfo(h.dh.chz(), h.dh.chz(), true, false, GameOptionInfo.InfoType.Server));
            this.Options.Add(h.dh.cia(), new GameOptionInfo(h.dh.cia(), h.dh.cia(), true, false, GameOptionInfo.InfoType.Server));
            this.Options.Add(h.dh.cib(), new GameOptionInfo(h.dh.cib(), h.dh.cib(), true, true, GameOptionInfo.InfoType.Server));

            return true;
        }

        return false;
    }
    //! F1 Challenge
    private bool Is_F1Challenge()
    {
        if (InBaseFolder(h.dh.cic()) || Sim == h.dh.cid())
        {
            Vars.Log.Append(h.dh.cie());
            Sim = h.dh.cid();
            this.Title = h.dh.cif();
            this.FileName = h.dh.cic();
            this.CanBeStarted = InInstallFolder(this.FileName);
            return true;
        }

        return false;
    }

    //! F1 Truck Challenge
    private bool Is_FTruck()
    {
        if (InBaseFolder(h.dh.cig()) || Sim == h.dh.cih())
        {
            Vars.Log.Append(h.dh.cii());
            Sim = h.dh.cih();
            this.Title = h.dh.cij();
            this.FileName = h.dh.cig();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cik();
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cij());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! GSC2013
    private bool Is_GSC2013()
    {
        if (InBaseFolder(h.dh.cil()) || Sim == h.dh.cim())
        {
            var companyName = h.dh.zj();
            var fileDescription = h.dh.zj();

            var version = new Version(h.dh.cin());

            try
            {
                var fvi = FileVersionInfo.GetVersionInfo(Path.Combine(this.BaseFolder, h.dh.cil()));
                version = new Version(fvi.FileVersion);
                companyName = fvi.CompanyName.ToLowerInvariant();
                fileDescription = fvi.FileDescription.ToLowerInvariant();
            }
            catch { } // Catch minor error too

            // Version 1.7 and above, with a matching file description and company, is this
            // edition. Older versions fall to Is_GSC. If reading the version info fails, the
            // h.dh.cin() default decides.
            if ((version >= new Version(1, 7, 0, 0)) && ((fileDescription == h.dh.cio()) && (companyName == h.dh.cip())))
            {
                Vars.Log.Append(h.dh.ciq());
                Sim = h.dh.cim();
                this.Title = h.dh.cir();
                this.FileName = h.dh.cil();
                this.CanBeStarted = InInstallFolder(this.FileName);

                this.DediExtensionFilter.Add(h.dh.cfi());
                this.DediName = h.dh.cis();
                this.DediCanBeStarted = InInstallFolder(this.DediName);

                this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cir());
                this._isRFactor1Compatible = true;
                return true;
            }
        }

        return false;
    }
    //! GSC v1.3
    private bool Is_GSC()
    {
        if (InBaseFolder(h.dh.cil()) || Sim == h.dh.cit())
        {
            var version = new Version(h.dh.cin());
            try
            {
                var fvi = FileVersionInfo.GetVersionInfo(Path.Combine(this.BaseFolder, h.dh.cil()));
                version = new Version(fvi.FileVersion);
            }
            catch { } // Catch minor error too

            if (version < new Version(1, 7, 0, 0))
            {
                Vars.Log.Append(h.dh.ciu());
                Sim = h.dh.cit();
                this.Title = h.dh.civ();
                this.FileName = h.dh.cil();
                this.CanBeStarted = InInstallFolder(this.FileName);

                this.DediExtensionFilter.Add(h.dh.cfi());
                this.DediName = h.dh.cis();
                this.DediCanBeStarted = InInstallFolder(this.DediName);

                this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.civ());
                this._isRFactor1Compatible = true;
                return true;
            }
        }
        return false;
    }
    //! GTL
    private bool Is_GTL()
    {
        if (InBaseFolder(h.dh.ciw()) || Sim == h.dh.cix())
        {
            Vars.Log.Append(h.dh.ciy());
            Sim = h.dh.cix();
            this.Title = h.dh.ciz();
            this.FileName = h.dh.ciw();
            this.CanBeStarted = InInstallFolder(this.FileName);

            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cja();
            this.DediCanBeStarted = InInstallFolder(this.DediName);

            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.ciz());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! GTR2
    private bool Is_GTR2()
    {
        if (InBaseFolder(h.dh.cjb()) || Sim == h.dh.cjc())
        {
            Vars.Log.Append(h.dh.cjd());
            Sim = h.dh.cjc();
            this.Title = h.dh.cje();
            this.FileName = h.dh.cjb();
            this.CanBeStarted = InInstallFolder(this.FileName);

            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cjf();
            this.DediCanBeStarted = InInstallFolder(this.DediName);

            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cje());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! iRacing
    private bool Is_IRacing()
    {
        if (InBaseFolder(h.dh.cjg()) || InBaseFolder(h.dh.cjh()) || Sim == h.dh.cji())
        {
            Vars.Log.Append(h.dh.cjj());
            Sim = h.dh.cji();
            this.Title = h.dh.cjk();
            this.InstallFolder = h.dh.zj();
            this.FileName = h.dh.cjl();

            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cjk());
            this.CustomSkinsDir = Path.Combine(this.DocumentsDir, h.dh.cjm());
            // Detection moves BaseFolder to the custom skins folder under Documents, and
            // InstallFolder is cleared, so the game is started only through its link.
            this.BaseFolder = this.CustomSkinsDir; //Change base folder to make taking a copy easier
            this.CanBeStarted = true;
            return true;
        }

        return false;
    }
    //! Marcas Racing
    private bool Is_Marcas()
    {
        if (InBaseFolder(h.dh.cjn()) || Sim == h.dh.cjo())
        {
            var companyName = h.dh.zj();
            var fileDescription = h.dh.zj();

            var version = new Version(1, 0, 0, 0);

            try
            {
                // Version info is read through the global Vars.BaseFolder rather than
                // this.BaseFolder.
                var fvi = FileVersionInfo.GetVersionInfo(Path.Combine(Vars.BaseFolder, h.dh.cjn()));
                version = new Version(fvi.FileVersion);
                companyName = fvi.CompanyName.ToLowerInvariant();
                fileDescription = fvi.FileDescription.ToLowerInvariant();
            }
            catch { } // Catch minor error too

            if ((version >= new Version(1, 7, 0, 0)) && fileDescription.ToLowerInvariant().Contains(h.dh.cjo()) && (companyName == h.dh.cip()))
            {
                Vars.Log.Append(h.dh.cjp());
                Sim = h.dh.cjo();
                this.Title = h.dh.cjq();
                this.FileName = h.dh.cjn();
                this.CanBeStarted = true;
                this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cjq());
                this._isRFactor1Compatible = true;
                return true;
            }
        }

        return false;
    }
    //! NKPro
    private bool Is_NKPro()
    {
        if (InBaseFolder(h.dh.cjr()) || InBaseFolder(h.dh.cjs()) || Sim == h.dh.cjt())
        {
            Vars.Log.Append(h.dh.cju());
            Sim = h.dh.cjt();
            this.Title = h.dh.cjv();
            this.FileName = h.dh.cjr();
            if (InBaseFolder(h.dh.cjs()))
                this.FileName = h.dh.cjs();
            this.CanBeStarted = InInstallFolder(this.FileName);
            return true;
        }

        return false;
    }
    //! NR2003
    private bool Is_NR2003()
    {
        if (InBaseFolder(h.dh.cjw()) || Sim == h.dh.cjx())
        {
            Vars.Log.Append(h.dh.cjy());
            Sim = h.dh.cjx();
            this.Title = h.dh.cjz();
            this.FileName = h.dh.cjw();
            this.CanBeStarted = InInstallFolder(this.FileName);
            return true;
        }

        return false;
    }
    //! GTREvo
    private bool Is_GTREvo()
    {
        if (InBaseFolder(h.dh.cka()) || Sim == h.dh.ckb())
        {
            Vars.Log.Append(h.dh.ckc());
            Sim = h.dh.ckb();
            this.Title = h.dh.ckd();
            this.FileName = h.dh.cka();
            this.CanBeStarted = InInstallFolder(this.FileName);

            this.DediName = h.dh.cke();
            this.DediCanBeStarted = InInstallFolder(this.DediName);

            this.DediExtensionFilter.Add(h.dh.cfi());
        }
        else if (this.BaseFolder.StartsWith(Vars.UserDocuments, StringComparison.OrdinalIgnoreCase) && this.BaseFolder.EndsWith(h.dh.ckf(), StringComparison.OrdinalIgnoreCase) &&
                 IOHelper.DirExists(Path.Combine(this.BaseFolder, h.dh.ckg())) && InBaseFolder(h.dh.ckh()))
        {
            Vars.Log.Append(h.dh.cki());
            Sim = h.dh.ckb();
            this.Title = h.dh.ckd();
            this.FileName = h.dh.cka();
            this.DediName = h.dh.cke();
            this.DediExtensionFilter.Add(h.dh.cfi());

            var steamInstallationPath = SteamInfo.GetGameInstallationPath(8600);

            if (steamInstallationPath == h.dh.zj())
            {
                if (IOHelper.FileExists(Path.Combine(this.BaseFolder, h.dh.ckh())))
                {
                    var path = File.ReadAllLines(Path.Combine(this.BaseFolder, h.dh.ckh()));
                    if (path.Length > 0)
                    {
                        // The first line must be in key=value form. A line without '=' gives an
                        // empty path, which the check below rejects.
                        steamInstallationPath = path[0].IndexOf('=') >= 0 ? path[0].Split('=')[1] : h.dh.zj();

                        if (string.IsNullOrEmpty(steamInstallationPath))
                            steamInstallationPath = h.dh.zj();

                        Vars.Log.Append($"{h.dh.ckj()}{steamInstallationPath.ToLowerInvariant().Trim()}");
                    }
                }

                // A path of three characters or fewer, such as a bare drive root, or a path that
                // does not exist aborts detection. The sync form is closed and the state is reset.
                if (steamInstallationPath.Length <= 3 || !IOHelper.DirExists(steamInstallationPath))
                {
                    Vars.Log.Append(h.dh.ckk());
                    MsgBox.Error(Vars.Lang.GetString(h.dh.ckl(), steamInstallationPath));
                    Vars.frmSync.Close();
                    this.SetBaseFolder();
                    return false;
                }
            }

            this.InstallFolder = Path.GetFullPath(steamInstallationPath);
            this.BaseFolder = this.InstallFolder; //Change base folder to make taking a copy easier
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediCanBeStarted = InInstallFolder(this.DediName);
        }

        // Sim differs from its reset value only when one of the two branches above matched.
        if (Sim != h.dh.zj())
        {
            //Due to Steam launch support, user data folder is not the same as installation folder
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.ckm(), h.dh.ckf());
            this.CustomSkinsDir = Path.Combine(this.DocumentsDir, h.dh.ckn());
            if (!IOHelper.DirExists(this.CustomSkinsDir))
            {
                // Tweak if the subfolder doesn't exist
                this.CustomSkinsDir = Directory.GetParent(this.CustomSkinsDir).FullName;

                if (IOHelper.FileExists(Path.Combine(this.CustomSkinsDir, h.dh.cko())))
                {
                    var path = File.ReadAllLines(Path.Combine(this.CustomSkinsDir, h.dh.cko()));
                    if (path.Length > 0)
                    {
                        var gtrEvoCustomSkinDir = path[0].IndexOf('=') >= 0 ? path[0].Split('=')[1].ToLowerInvariant().Trim() : h.dh.zj();
                        Vars.Log.Append($"{h.dh.ckp()}{gtrEvoCustomSkinDir}");
                        if (gtrEvoCustomSkinDir.Length <= 3 || !IOHelper.DirExists(gtrEvoCustomSkinDir))
                        {
                            Vars.Log.Append(h.dh.ckq());
                            MsgBox.Error(Vars.Lang.GetString(h.dh.ckr(), gtrEvoCustomSkinDir));
                            Vars.frmSync.Close();
                            this.SetBaseFolder();
                            return false;
                        }

                        this.CustomSkinsDir = Path.GetFullPath(gtrEvoCustomSkinDir);
                    }
                }
                else
                {
                    Vars.Log.Append(h.dh.cks());
                    MsgBox.Error(Vars.Lang.GetString(h.dh.ckr(), this.CustomSkinsDir));
                    Vars.frmSync.Close();
                    this.SetBaseFolder();
                    return false;
                }
            }

            return true;
        }

        return false;
    }
    //! Panthera EVO aka pcars3
    private bool Is_Panthera()
    {
        var result = false;

        if (InBaseFolder(h.dh.ckt()) || Sim == h.dh.cku())
        {
            if (IOHelper.DirExists(Path.Combine(this.BaseFolder, h.dh.ckv())))
                this.InstallFolder = Path.Combine(this.BaseFolder, h.dh.ckv());

            result = true;
        }

        // Steam based installs
        if (!result && InBaseFolder(h.dh.ckw()))
        {
            this.InstallFolder = this.BaseFolder;
            this.BaseFolder = Directory.GetParent(this.BaseFolder).FullName;
            result = true;
        }

        if (!result && InBaseFolder(Path.Combine(h.dh.cku(), h.dh.ckt())))
        {
            this.BaseFolder = Path.Combine(this.BaseFolder, h.dh.cku());
            if (IOHelper.DirExists(Path.Combine(this.BaseFolder, h.dh.ckv())))
                this.InstallFolder = Path.Combine(this.BaseFolder, h.dh.ckv());

            result = true;
        }

        if (result)
        {
            Vars.Log.Append(h.dh.ckx());
            Sim = h.dh.cku();
            this.Title = h.dh.cky();
            this.FileName = h.dh.ckw();
            this.CanBeStarted = InInstallFolder(this.FileName);
            // The dedicated-server settings are cleared, so no server is offered for this title.
            this.DediExtensionFilter.Clear();
            this.DediName = h.dh.zj();
            return true;
        }

        return false;
    }
    //! Richard Burns Rally MOD
    private bool Is_RBR()
    {
        if (InBaseFolder(h.dh.ckz()) || Sim == h.dh.cla())
        {
            Vars.Log.Append(h.dh.clb());
            Sim = h.dh.cla();
            this.Title = h.dh.clc();
            this.FileName = h.dh.ckz();
            this.CanBeStarted = InInstallFolder(this.FileName);
            return true;
        }

        return false;
    }
    //! rFactor 1
    private bool Is_RFactor()
    {
        if (InBaseFolder(h.dh.cld()) || Sim == h.dh.cle())
        {
            Vars.Log.Append(h.dh.clf());
            Sim = h.dh.cle();
            this.Title = h.dh.clg();
            this.FileName = h.dh.cld();
            this.CanBeStarted = InInstallFolder(this.FileName);

            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.clh();

            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.clg());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }
    //! rFactor 2
    private bool Is_RFactor2()
    {
        var folders = new List<string>(new[] { h.dh.aau(), h.dh.cli(), h.dh.clj() });
        var folderName = h.dh.zj();
        var rF2LauncherFound = false;

        if (InBaseFolder(h.dh.clk()))
        {
            // The launcher file means the inner folder was picked, so detection moves up to its
            // parent. It is restored at the end if no game is found.
            this.BaseFolder = Directory.GetParent(this.BaseFolder).FullName;
            rF2LauncherFound = true;
        }

        foreach (var folder in folders)
        {
            if (InBaseFolder(Path.Combine(folder, h.dh.cll())) || InBaseFolder(Path.Combine(folder, h.dh.clm())))
            {
                folderName = folder;
                break;
            }
        }

        if (folderName.Length > 0)
        {
            // When the game sits in a named subfolder, that subfolder becomes InstallFolder. When
            // it sits directly in the folder, that folder becomes InstallFolder and its parent
            // becomes BaseFolder.
            if (folderName.Equals(h.dh.clj(), StringComparison.OrdinalIgnoreCase) || folderName.Equals(h.dh.cli(), StringComparison.OrdinalIgnoreCase))
            {
                this.InstallFolder = Path.Combine(this.BaseFolder, folderName);
            }
            else if (folderName == h.dh.aau())
            {
                this.InstallFolder = this.BaseFolder;
                this.BaseFolder = Directory.GetParent(this.BaseFolder).FullName;
            }

            Vars.Log.Append(h.dh.cln());
            Sim = h.dh.ccs();
            this.Title = h.dh.clo();
            this.FileName = h.dh.cll();
            this.DediName = h.dh.clm();
            this.CanBeStarted = InInstallFolder(this.FileName);
            this.DediCanBeStarted = InInstallFolder(this.DediName);
            this.DediExtensionFilter.Add(h.dh.cfi());

            //Due to Steam launch support, user data folder is not the same as installation folder
            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.clp());

            // When the launcher exists, FileName becomes a path relative to InstallFolder,
            // starting with h.dh.aas().
            if (InBaseFolder(Path.Combine(h.dh.clq(), h.dh.clk())))
            {
                this.FileName = Path.Combine(h.dh.aas(), h.dh.clq(), h.dh.clk());
                this.CanBeStarted = InInstallFolder(this.FileName);
            }

            var unlocked = this.BaseFolder;
            try
            {
                if (InBaseFolder(Path.Combine(h.dh.clr(), h.dh.cls())))
                {
                    var path = File.ReadAllLines(Path.Combine(this.BaseFolder, h.dh.clr(), h.dh.cls()));
                    if (path.Length > 0 && IOHelper.DirExists(path[0].Trim()))
                    {
                        unlocked = path[0].Trim();
                        // An optional file redirects BaseFolder to another existing directory.
                        // Read errors leave BaseFolder unchanged.
                        unlocked = unlocked.Length > 0 ? new DirectoryInfo(unlocked).FullName : this.BaseFolder;
                    }
                }
            }
            catch { }

            // The paths are compared with a trailing separator, so differences only in trailing
            // slashes do not trigger the switch. The value h.dh.clt() is never used as a base.
            if (FixPath(this.BaseFolder) != FixPath(unlocked) && unlocked != h.dh.clt())
                this.BaseFolder = unlocked;

            return true;
        }

        if (rF2LauncherFound)
            this.BaseFolder = Vars.BaseFolder; //No game found, restoring base folder.

        return false;
    }
    //! Need for Speed: Shift
    private bool Is_NfsShift()
    {
        if (InBaseFolder(h.dh.clu()) || Sim == h.dh.clv())
        {
            Vars.Log.Append(h.dh.clw());
            Sim = h.dh.clv();
            this.Title = h.dh.clx();
            this.FileName = h.dh.clu();
            this.CanBeStarted = InInstallFolder(this.FileName);
            return true;
        }

        return false;
    }
    //! TC2000 aka TCC
    private bool Is_TC2000()
    {
        if (InBaseFolder(h.dh.cly()) || Sim == h.dh.clz())
        {
            Vars.Log.Append(h.dh.cma());
            Sim = h.dh.clz();
            this.Title = h.dh.cmb();
            this.FileName = h.dh.cly();
            this.CanBeStarted = InInstallFolder(this.FileName);

            this.DediExtensionFilter.Add(h.dh.cfi());
            this.DediName = h.dh.cmc();

            this.DocumentsDir = Path.Combine(Vars.UserDocuments, h.dh.cmd());
            this._isRFactor1Compatible = true;
            return true;
        }

        return false;
    }

    #endregion
}
