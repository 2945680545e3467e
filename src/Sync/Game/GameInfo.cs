/*
 * Detects which supported simulator is installed under the configured base folder and records its
 * executables, folders, profiles, options and helper programs for the rest of the program.
 * Construction runs Detect. Detect calls Reset, then uses reflection to find every private,
 * parameterless, bool-returning detector method. It invokes them in the order reflection returns
 * them and stops at the first that returns true. The chosen detector writes the shared state (Sim,
 * Title, file names, folder properties, flags). Detect then normalizes the special folders, loads
 * ISI-style profiles, resolves executable paths, reads the game index cache date, logs the result
 * and optionally finds external programs. GetBasePath and GetRelativePath map prefixed paths onto
 * the detected folders, and Run starts a file or link.
 */
using Syroot.Windows.IO;
using Sync.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Sync.Game {
  /// <summary>
  /// Holds mutable detection state. Detect is private and only the constructors call it, so each
  /// instance is detected exactly once.
  /// </summary>
  internal class GameInfo {
    /// <summary>
    /// Rebuilt on every detection run from the detector method names, lowercased with their first
    /// three characters dropped. For example, Is_DCS gives "dcs". It lists every detector, even
    /// when only one sim was asked for.
    /// </summary>
    public List<string> SupportedGames { get; private set; }
    public string Sim { get; private set; }
    public string Title { get; private set; }
    public string FileName { get; private set; }
    public string FullFileName { get; private set; }
    public bool CanBeStarted { get; private set; }
    public bool IsStarted { get; private set; }
    public bool GameFound { get; private set; }
    public bool DediCanBeStarted { get; private set; }
    public string DediName { get; private set; }
    public string DediFullname { get; private set; }
    public string BaseFolder { get; private set; }
    public string InstallFolder { get; private set; }
    public string UserDataDir { get; private set; }
    public string CustomSkinsDir { get; private set; }
    public string DocumentsDir { get; private set; }
    public string SavedGamesDir { get; private set; }
    public string GameIndexFile { get; private set; }
    /// <summary>
    /// Unlike its neighbours this setter is public, so callers can override the result of
    /// CheckGameIndex.
    /// </summary>
    public bool GameIndexFound { get; set; }
    public DateTime GameIndexDate { get; private set; }
    /// <summary>
    /// Cleared by Reset and filled by FindExternal, which skips an entry the list already Contains.
    /// </summary>
    public List<Sync.External.ExternalInfo> ExternalPrograms = new List<Sync.External.ExternalInfo>();
    /// <summary>
    /// Path prefixes that GetBasePath, GetRelativePath and CheckAndFixSpecialFolders recognise.
    /// GetBasePath compares them ignoring case, while GetRelativePath compares them against the
    /// lowercased path.
    /// </summary>
    public readonly List<string> SpecialFolders = new List<string>(new string[] {
      h.cz.싍싞(),
      h.cz.싍슕(),
      h.cz.싍습(),
      h.cz.싍슯()
    });
    /// <summary>
    /// Extensions added by the detectors. In this class they are only written to the log.
    /// </summary>
    public HashSet<string> DediExtensionFilter = new HashSet<string>();
    /// <summary>
    /// Set by rF1-style detectors and read by SetupISIGames to pick the profile layout and
    /// extensions.
    /// </summary>
    private bool _isRFactor1Compatible;
    /// <summary>
    /// Age window in days passed to the cache check in CheckGameIndex.
    /// </summary>
    private readonly int GameIndexExpireDays = 60;
    /// <summary>
    /// Reset sets this to true. Is_AssettoCorsa sets it to false when it has to create the app id
    /// file, which lets the finalizer and RemoveAppIdFile delete that file again.
    /// </summary>
    private bool _appIdFileExisted;
    private readonly bool _dediAppIdFileExisted = true;

    /// <summary>
    /// Keyed by profile folder name and filled by ISIPopulateProfiles.
    /// </summary>
    public Dictionary<string, GameProfileInfo> Profiles = new Dictionary<string, GameProfileInfo>();
    /// <summary>
    /// Keyed by option name. ISIOptions and Is_DCS add to it after Reset has cleared it, so Add
    /// does not meet an existing key on a normal run.
    /// </summary>
    public Dictionary<string, GameOptionInfo> Options = new Dictionary<string, GameOptionInfo>();

    /// <summary>
    /// Every detector is tried in turn.
    /// </summary>
    public GameInfo() {  //detect first game found (in priority order) in base folder
      GameFound  = Detect();
    }

    /// <summary>
    /// sSim must not be null, because ToLowerInvariant is called on it directly and would throw
    /// NullReferenceException.
    /// </summary>
    public GameInfo(string sSim) {  //detect specific game
      GameFound = Detect(sSim.ToLowerInvariant().Trim());
    }

    /// <summary>
    /// Runs on the finalizer thread at a time the garbage collector chooses, so a created app id
    /// file stays on disk until then. It is only removed when the game executable was judged
    /// startable.
    /// </summary>
    ~GameInfo() {  //destructor
      if (!_appIdFileExisted && CanBeStarted) {
        RemoveAppIdFile();
      }
      if (!_dediAppIdFileExisted && DediCanBeStarted) {
        RemoveAppIdFile(Path.GetDirectoryName(DediFullname));
      }
    }

    /// <summary>
    /// Maps a path onto a detected directory. A path starting with a special-folder prefix picks
    /// CustomSkinsDir, BaseFolder, DocumentsDir or SavedGamesDir. Any other path, or a null or
    /// empty one, stays on BaseFolder. The loop has no break, so if several prefixes match, the
    /// last one in SpecialFolders wins. For example, "&lt;skins prefix&gt;\cars\a.dds" becomes
    /// CustomSkinsDir combined with "cars\a.dds".
    /// </summary>
    public string GetBasePath(string sPath, bool bAddPath = true) {
      if (string.IsNullOrEmpty(sPath)) {
        sPath = h.cz.싲();
      }

      string sBasePath = BaseFolder;

      // A null or empty input was replaced above, so this guard skips prefix matching for it.
      if (sPath.Length > 0) {
        foreach (string s in SpecialFolders) {
          if (sPath.StartsWith(s, StringComparison.OrdinalIgnoreCase)) {
            if (s == h.cz.싍싞()) {
              sBasePath = CustomSkinsDir;
            } else if (s == h.cz.싍슕()) {
              sBasePath = BaseFolder;
            } else if (s == h.cz.싍슯()) {
              sBasePath = DocumentsDir;
            } else if (s == h.cz.싍습()) {
              sBasePath = SavedGamesDir;
            }
          }
        }
      }

      // With bAddPath false only the mapped directory is returned, and the rest of sPath is
      // dropped.
      if (bAddPath) {
        sPath = GetRelativePath(sPath);
      }
      // The prefix is stripped first, so the special folder's name is not repeated under the
      // directory it maps to.
      if (bAddPath && sPath.Length > 0) {
        sBasePath = Path.Combine(sBasePath, sPath);
      }

      return IOHelper.CorrectPath(sBasePath);
    }

    /// <summary>
    /// Strips a leading special-folder segment. A path equal to the prefix becomes the same value
    /// returned for null input. Otherwise everything after the first directory separator is kept,
    /// so "&lt;prefix&gt;\a\b" gives "a\b". This cut assumes the prefix is a single path segment.
    /// </summary>
    public string GetRelativePath(string sPath) {
      if (string.IsNullOrEmpty(sPath)) {
        return h.cz.싲();
      }

      sPath = IOHelper.CorrectPath(sPath);
      foreach (string s in SpecialFolders) {
        if (sPath.ToLowerInvariant().StartsWith(s)) {
          sPath = sPath.Equals(s, StringComparison.OrdinalIgnoreCase) ? h.cz.싲() : sPath.Substring(sPath.IndexOf(Path.DirectorySeparatorChar) + 1);
          // Only the first matching prefix is stripped.
          break;
        }
      }
      return sPath;
    }

    /// <summary>
    /// Starts an existing file, or anything IsLink recognises. It returns true when a process Id is
    /// obtained or a link start was handed off, and false after showing an error.
    /// </summary>
    public bool Run(string execute, string args) {
      if (File.Exists(execute) || IsLink(execute)) {
        try {
          var prog = new Process();
          // A file is started through the shell by its bare name, with the working directory set
          // to its own folder, so relative lookups inside the program resolve there. Links get
          // neither arguments nor a working directory.
          if (!IsLink(execute)) {
            prog.StartInfo.FileName = Path.GetFileName(execute);
            prog.StartInfo.WorkingDirectory = Path.GetDirectoryName(execute);
            if (!string.IsNullOrEmpty(args)) {
              prog.StartInfo.Arguments = args;
            }
            prog.StartInfo.UseShellExecute = true;
          } else {
            prog.StartInfo.FileName = execute;
          }
          prog.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
          // Process.Start with UseShellExecute may hand the start to an existing process. For a
          // link this counts as a launch; otherwise reading Id then throws, and the catch below
          // reports it.
          if (!prog.Start() && IsLink(execute)) {
            return true;
          }
          // Reading Id throws when no process was started, and the catch turns that into a false
          // result.
          return prog.Id > 0;
        } catch (Exception e) {
          MsgBox.Error(Vars.Lang.GetString(h.cz.싍슨(), execute), e.Message);
          Vars.Log.Append(h.cz.싍싡(), e.Message);
        }
      } else {
        // Neither a file nor a link: only the file name is shown in the message.
        MsgBox.Error(Vars.Lang.GetString(h.cz.싍식(), Path.GetFileName(execute)));
      }

      return false;
    }

    #region Detection
    /// <summary>
    /// Runs the detection pipeline. On failure it shows the error, closes the info and main forms
    /// and returns false. On success the order of the fix-up steps below matters: folders are
    /// corrected before profiles are read, executable paths are resolved against the final
    /// InstallFolder, and logging happens last so it records the final values.
    /// </summary>
    private bool Detect(string sSim = "") {
      Vars.Log.Append(h.cz.싍슬());
      bool gameFound = false;
      // The sim name is normalized again, so the parameterless constructor's default and the named
      // constructor's argument compare the same way.
      sSim = sSim.ToLowerInvariant().Trim();

      // Reset starts every run from Vars.BaseFolder and clears the collections, so a detector
      // never sees values left by an earlier run.
      Reset();
      if (sSim.Length > 0) {
        Vars.Log.Append(h.cz.싍싣() + sSim);
      } else {
        Vars.Log.Append(h.cz.싍싕());
      }

      // With a sim name, at most one detector is returned. Without one, all of them are returned.
      List<MethodInfo> methodsFound = DetectSupportedGamesAndMethods(sSim);
      foreach (MethodInfo method in methodsFound) {
        // Detectors take no parameters, hence the null argument array. An exception inside a
        // detector reaches the caller wrapped in TargetInvocationException.
        gameFound = (bool)method.Invoke(this, null);
        if (gameFound) {
          break;
        }
      }
      if (!gameFound) {
        Vars.Log.Append(h.cz.싍슺());
        FormHelper.Info_SetMessage(Vars.Lang.GetString(h.cz.싍슧()));
        MsgBox.Error(Vars.Lang.GetString(h.cz.싍슧()));
        FormHelper.Info_Close();
        FormHelper.Sync_Close();
        Vars.Log.Append(h.cz.싍슞());
        return false;
      }

      // check for custom special folder if base folder contains a special one (user mistake)
      CheckAndFixSpecialFolders();

      // currently in case of Isi games UserDataDir is pointing to "\Game\UserData" folder; swap it to point to profiles "base" folder
      SetupISIGames();

      // Runs after the detector has possibly moved InstallFolder, so paths are checked where the
      // executables really are.
      CheckAndFixGameFilenames();
      CheckGameIndex();
      LogDetectedSim();

      // External program lookup is on by default and skipped only when the setting is turned off.
      if (Settings.Get(h.cz.싲싴(), true)) {
        DetectExternals();
      }

      // Publishes the possibly adjusted BaseFolder, for example a DCS parent folder or an rFactor2
      // cfg folder. A later Reset reads Vars.BaseFolder, so it starts from this value.
      Vars.BaseFolder = BaseFolder;
      Vars.Log.Append(h.cz.싍슞());
      return true;
    }

    /// <summary>
    /// Uses NonPublic and Instance binding flags so the private detector methods are found. A
    /// method qualifies only by name prefix, an empty parameter list and a matching return type
    /// name. The sim name is compared as prefix plus name, ignoring case.
    /// </summary>
    private List<MethodInfo> DetectSupportedGamesAndMethods(string simToDetect = "") {
      // get all detection methods and load supported games in SupportedGames property
      SupportedGames = new List<string>();
      var methodsToReturn = new List<MethodInfo>();
      foreach (MethodInfo method in GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.OptionalParamBinding | BindingFlags.Instance)) {
        if (method.Name.StartsWith(h.cz.싍슦()) && method.GetParameters().Length == 0 && method.ReturnType.Name.Equals(h.cz.싍슘())) {
          if (simToDetect.Length == 0 || (simToDetect.Length > 0 && method.Name.Equals(h.cz.싍슦() + simToDetect, StringComparison.OrdinalIgnoreCase))) {
            methodsToReturn.Add(method);
          }
          // SupportedGames gets every qualifying method, including those filtered out by
          // simToDetect.
          SupportedGames.Add(method.Name.ToLowerInvariant().Substring(3));
        }
      }
      return methodsToReturn;
    }

    /// <summary>
    /// Marks the game index as found only when the cache entry keyed by Sim is not expired for the
    /// 60-day window and has a plausible date. For an expired or missing entry, GameIndexDate stays
    /// at the DATE_ZERO value Reset gave it, so the second check clears the file name and flag. A
    /// date later than the current UTC time is rejected the same way.
    /// </summary>
    private void CheckGameIndex() {
      GameIndexFile = Sim;
      GameIndexFound = true;
      if (!Cache.CacheLocal.IsExpired(GameIndexFile, GameIndexExpireDays)) {
        GameIndexDate = Cache.CacheLocal.CacheDate(GameIndexFile);
      }
      if (GameIndexDate == Vars.DATE_ZERO || GameIndexDate > DateTime.UtcNow) {
        GameIndexFile = h.cz.싲();
        GameIndexFound = false;
      }
    }

    /// <summary>
    /// For rF1-compatible sims, and for the Sim value Is_RFactor2 assigns, UserDataDir is rebuilt
    /// from the virtual-store-aware base folder. It goes into a subfolder named after Sim when one
    /// exists and differs from BaseFolder, then into a fixed subfolder. Profiles and options are
    /// then loaded from there.
    /// </summary>
    private void SetupISIGames() {
      // populate game profiles
      if (_isRFactor1Compatible) {
        UserDataDir = GetVirtualStoreBaseFolder();
        if (!UserDataDir.Equals(BaseFolder, StringComparison.OrdinalIgnoreCase) && IOHelper.DirExists(Path.Combine(UserDataDir, Sim))) {
          UserDataDir = Path.Combine(UserDataDir, Sim);
        }
        UserDataDir = Path.Combine(UserDataDir, h.cz.싍싛());
        ISIPopulateProfiles(UserDataDir);
        ISIOptions();
      } else if (Sim == h.cz.싍싸()) {
        UserDataDir = GetVirtualStoreBaseFolder();
        if (!UserDataDir.Equals(BaseFolder, StringComparison.OrdinalIgnoreCase) && IOHelper.DirExists(Path.Combine(UserDataDir, Sim))) {
          UserDataDir = Path.Combine(UserDataDir, Sim);
        }
        UserDataDir = Path.Combine(UserDataDir, h.cz.싍싛());
        // The rFactor2 layout passes the same extension for both the player file and the
        // multiplayer file.
        ISIPopulateProfiles(UserDataDir, h.cz.싍싆(), h.cz.싍싆());
        ISIOptions();
      }
    }

    /// <summary>
    /// Links are kept as given. Other names are resolved under InstallFolder. When that file is
    /// missing, the name, full path and start flag are cleared, so callers see the executable as
    /// absent rather than as broken.
    /// </summary>
    private void CheckAndFixGameFilenames() {
      if (FileName.Length > 0) {
        FullFileName = IsLink(FileName) ? FileName : Path.Combine(InstallFolder, FileName);
        if (!IsLink(FileName) && !IOHelper.FileExists(FullFileName)) {
          FullFileName = h.cz.싲();
          FileName = h.cz.싲();
          CanBeStarted = false;
        }
      }

      // The same resolution is applied to the dedicated server executable.
      if (DediName.Length > 0) {
        DediFullname = IsLink(DediName) ? DediName : Path.Combine(InstallFolder, DediName);
        if (!IsLink(DediName) && !IOHelper.FileExists(DediFullname)) {
          DediFullname = h.cz.싲();
          DediName = h.cz.싲();
          DediCanBeStarted = false;
        }
      }
    }

    /// <summary>
    /// Writes one line per detected value. The dedicated server block appears only when that server
    /// can start, and the game index block only when an index was found.
    /// </summary>
    private void LogDetectedSim() {
      Vars.Log.Append(h.cz.싍싴());

      Vars.Log.Append(h.cz.쌈실() + Sim);
      Vars.Log.Append(h.cz.싍슐() + Title);
      Vars.Log.Append(h.cz.싍싟() + FileName);
      Vars.Log.Append(h.cz.싍싓() + FullFileName);
      Vars.Log.Append(h.cz.싍슷() + CanBeStarted);

      if (DediCanBeStarted) {
        Vars.Log.Append(h.cz.싍싱() + DediName);
        Vars.Log.Append(h.cz.싍슭() + DediFullname);
        Vars.Log.Append(h.cz.싍싘() + DediCanBeStarted);
        if (DediExtensionFilter.Count > 0) {
          Vars.Log.Append(h.cz.싍싗());
          foreach (string s in DediExtensionFilter) {
            Vars.Log.Append(h.cz.슦() + s);
          }
        }
      }

      Vars.Log.Append(h.cz.싍싃() + InstallFolder);
      Vars.Log.Append(h.cz.쌈싥() + BaseFolder);
      Vars.Log.Append(h.cz.싍슝() + UserDataDir);
      Vars.Log.Append(h.cz.싍싀() + CustomSkinsDir);
      Vars.Log.Append(h.cz.싍슳() + DocumentsDir);
      Vars.Log.Append(h.cz.싍싎() + SavedGamesDir);

      if (GameIndexFound) {
        Vars.Log.Append(h.cz.싍슫() + GameIndexFile);
        Vars.Log.Append(h.cz.싍슜() + GameIndexDate);
        Vars.Log.Append(h.cz.싍싇() + GameIndexExpireDays);
      }
      if (Profiles.Count > 0) {
        Vars.Log.Append(h.cz.싍슮());
        foreach (var kpv in Profiles) {
          Vars.Log.Append($"{h.cz.슦()}{kpv.Key}{h.cz.싲싋()}{kpv.Value}");
        }
      }
      if (Options.Count > 0) {
        Vars.Log.Append(h.cz.싍싧());
        foreach (var kpv in Options) {
          Vars.Log.Append($"{h.cz.슦()}{kpv.Key}{h.cz.싲싋()}{kpv.Value}");
        }
      }
    }

    /// <summary>
    /// Reset makes CustomSkinsDir, DocumentsDir and SavedGamesDir equal to BaseFolder, so any of
    /// them still equal to it was not set by the detector. Each such folder is moved into a
    /// subfolder of the base folder named after its uppercased prefix. For example, an unset
    /// DocumentsDir under "C:\Game" becomes "C:\Game\" followed by the uppercased documents prefix.
    /// </summary>
    private void CheckAndFixSpecialFolders() {
      foreach (string sSpecialFolder in SpecialFolders) {
        string sSpecialFolderPath = h.cz.싲();
        if (sSpecialFolder == h.cz.싍싞()) {
          sSpecialFolderPath = CustomSkinsDir;
        } else if (sSpecialFolder == h.cz.싍슯()) {
          sSpecialFolderPath = DocumentsDir;
        } else if (sSpecialFolder == h.cz.싍습()) {
          sSpecialFolderPath = SavedGamesDir;
        }
        if (sSpecialFolderPath.Equals(BaseFolder, StringComparison.OrdinalIgnoreCase)) { // special folder is incorrectly defined in gameinfo.xml
          if (sSpecialFolder == h.cz.싍싞()) {
            CustomSkinsDir = Path.Combine(sSpecialFolderPath, sSpecialFolder.ToUpperInvariant());
          } else if (sSpecialFolder == h.cz.싍슯()) {
            DocumentsDir = Path.Combine(sSpecialFolderPath, sSpecialFolder.ToUpperInvariant());
          } else if (sSpecialFolder == h.cz.싍습()) {
            SavedGamesDir = Path.Combine(sSpecialFolderPath, sSpecialFolder.ToUpperInvariant());
          }
        }
      }
    }

    /// <summary>
    /// Each call names a program, the subfolders to search, and optionally a Program Files
    /// subfolder and start arguments. Found programs are added to ExternalPrograms as startup
    /// utilities.
    /// </summary>
    private void DetectExternals() {
      FindExternal(h.cz.싍시(), new string[] {h.cz.싍싖()}, h.cz.싍슰());
      FindExternal(h.cz.싍싦(), new string[0]);
      FindExternal(h.cz.싍슾(), new string[] {h.cz.싍싚()}, h.cz.싲(), h.cz.싍슒());
      FindExternal(h.cz.싍슩(), new string[] {h.cz.싍쌋()});
      FindExternal(h.cz.싍스(), new string[] {h.cz.싍쌋(), h.cz.싍슠()});
      FindExternal(h.cz.싍슡(), new string[] {h.cz.싍싅()});
      FindExternal(h.cz.싍슖(), new string[] {h.cz.싍싅()});
      FindExternal(h.cz.싍싫(), new string[] {h.cz.싍슎(), h.cz.싍슙()}, h.cz.싍슎());
      FindExternal(h.cz.싍슻(), new string[] {h.cz.싍쌅()}, Path.Combine(h.cz.싍싈(), h.cz.싍쌅()));
    }

    /// <summary>Search for Sync plugin's dependances</summary>
    private bool FindExternal(string filename, string[] searchFolder, string programFilesFolder = "", string arguments = "") {
      // Search order is BaseFolder, then InstallFolder, then the given folder under 32-bit Program
      // Files and then 64-bit Program Files, then each search subfolder under BaseFolder before
      // InstallFolder. The first hit wins. It returns true whenever the file is found, even when
      // an equal entry was already listed.
      Vars.Log.Append(h.cz.싍싑() + MethodBase.GetCurrentMethod().Name + h.cz.싌() + filename);
      string sFilenameFullPath = h.cz.싲();
      programFilesFolder = programFilesFolder.Trim();
      arguments = arguments.Trim();
      if (InBaseFolder(filename)) {
        sFilenameFullPath = Path.Combine(BaseFolder, filename);
      } else if (InInstallFolder(filename)) {
        sFilenameFullPath = Path.Combine(InstallFolder, filename);
      } else if (programFilesFolder.Length > 0) {
        // environment should be x86 based but to be safe we are checking in both folders
        string programFilesX86;
        try {
          // If the known-folder lookup throws, the environment variable form is expanded instead.
          programFilesX86 = KnownFolders.ProgramFilesX86.Path;
        } catch {
          programFilesX86 = Environment.ExpandEnvironmentVariables(h.cz.싍슸());
        }
        string programFilesX64;
        try {
          programFilesX64 = KnownFolders.ProgramFilesX64.Path;
        } catch {
          programFilesX64 = Environment.ExpandEnvironmentVariables(h.cz.싍슢());
        }

        // ExpandEnvironmentVariables returns an undefined variable unchanged, so equality with the
        // raw text means no such folder exists and the probe is skipped.
        if (!programFilesX86.Equals(h.cz.싍슸(), StringComparison.OrdinalIgnoreCase) && IOHelper.FileExists(Path.Combine(programFilesX86, programFilesFolder, filename))) {
          sFilenameFullPath = Path.Combine(programFilesX86, programFilesFolder, filename);
        }

        // The 64-bit folder is only tried when the 32-bit one gave nothing.
        if (sFilenameFullPath.Length == 0 && !programFilesX64.Equals(h.cz.싍슢(), StringComparison.OrdinalIgnoreCase) &&
          IOHelper.FileExists(Path.Combine(programFilesX64, programFilesFolder, filename))) {
          sFilenameFullPath = Path.Combine(programFilesX64, programFilesFolder, filename);
        }
      }

      // For each subfolder the base folder is tried before the install folder, and the loop stops
      // at the first subfolder that yields a path.
      if (sFilenameFullPath.Length == 0 && searchFolder.Length != 0) {
        foreach (var sub in searchFolder) {
          if (InBaseFolder(Path.Combine(sub, filename))) {
            sFilenameFullPath = Path.Combine(BaseFolder, sub, filename);
          } else if (InInstallFolder(Path.Combine(sub, filename))) {
            sFilenameFullPath = Path.Combine(InstallFolder, sub, filename);
          }

          if (sFilenameFullPath != h.cz.싲()) {
            break;
          }
        }
      }

      if (sFilenameFullPath != h.cz.싲()) {
        var ext = new Sync.External.ExternalInfo {
          IsStartupUtil = true,
          FullFilename = sFilenameFullPath,
          Name = Path.GetFileNameWithoutExtension(sFilenameFullPath)
        };
        if (arguments != h.cz.싲()) {
          ext.Arguments = arguments;
        }
        // Contains relies on the equality that ExternalInfo defines, so an equal program is not
        // added twice.
        if (!ExternalPrograms.Contains(ext)) {
          Vars.Log.Append(h.cz.싍신() + sFilenameFullPath + h.cz.싍슲());
          ExternalPrograms.Add(ext);
        }
        Vars.Log.Append(h.cz.싍쌃() + MethodBase.GetCurrentMethod().Name + h.cz.싍싒());
        return true;
      } else {
        Vars.Log.Append(h.cz.싍쌃() + MethodBase.GetCurrentMethod().Name + h.cz.싍싂());
      }

      return false;
    }

    /// <summary>Initialize at every game detection run</summary>
    private void Reset() {
      // Every folder property starts equal to BaseFolder, which CheckAndFixSpecialFolders later
      // uses to spot folders a detector did not set. Collections are cleared in place rather than
      // replaced, so existing references to them see the change.
      Vars.Log.Append(h.cz.싍쌁());

      BaseFolder = Vars.BaseFolder;
      InstallFolder = BaseFolder;
      CustomSkinsDir = BaseFolder;
      DocumentsDir = BaseFolder;
      SavedGamesDir = BaseFolder;
      UserDataDir = BaseFolder;

      Sim = h.cz.싲();
      Title = h.cz.싲();
      FileName = h.cz.싲();
      FullFileName = h.cz.싲();
      CanBeStarted = false;
      IsStarted = false;
      GameFound = false;

      GameIndexFile = h.cz.싲();
      GameIndexFound = false;
      GameIndexDate = Vars.DATE_ZERO;

      ExternalPrograms.Clear();
      DediExtensionFilter.Clear();
      DediCanBeStarted = false;
      DediName = h.cz.싲();
      DediFullname = h.cz.싲();

      // This resets only the game flag. _dediAppIdFileExisted is readonly and keeps its initial
      // value.
      _appIdFileExisted = true;
      _isRFactor1Compatible = false;

      Profiles.Clear();
      Options.Clear();

      Vars.Log.Append(h.cz.싍쌆());
    }

    /// <summary>
    /// Trims and ensures exactly one trailing separator, so "C:\a" and "C:\a\" both become "C:\a\"
    /// for comparison. A blank input stays blank.
    /// </summary>
    private string FixPath(string sPath) {
      var sDirSeparator = Path.DirectorySeparatorChar.ToString();
      sPath = sPath.Trim();
      return !sPath.EndsWith(sDirSeparator) && sPath.Length != 0 ? sPath + sDirSeparator : sPath;
    }

    /// <summary>
    /// The check is a prefix match on the lowercased, trimmed text. Nothing is checked on disk.
    /// </summary>
    private bool IsLink(string sPath) {
      sPath = sPath.ToLowerInvariant().Trim();
      if (sPath.StartsWith(h.cz.슼싇()) || sPath.StartsWith(h.cz.싍싉())) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// When BaseFolder lies under Program Files and UAC is on, files written there may be
    /// redirected to a per-user store. Unless the base folder already has the user-data subfolder
    /// or a marker file, the folder is mapped into LocalApplicationData. For example, with
    /// ProgramFiles "C:\Program Files" and BaseFolder "C:\Program Files\Sim\X", basePath is
    /// "Program Files", subPath is "Sim\X", and the result is LocalApplicationData, the store
    /// folder, "Program Files", then "Sim\X".
    /// </summary>
    private string GetVirtualStoreBaseFolder() {
      string sBaseStoreFolder = BaseFolder;
      string programsFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      // Both paths are lowercased, so the containment test ignores case. It matches the Program
      // Files path anywhere in BaseFolder, not only at the start.
      if (BaseFolder.ToLowerInvariant().Contains(programsFolder.ToLowerInvariant()) && UacHelper.IsReallyVista && UacHelper.IsUacEnabled) {
        string virtualStoreFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), h.cz.싳십());
        string basePath = programsFolder.Substring(programsFolder.LastIndexOf(Path.DirectorySeparatorChar) + 1);
        // The search for a separator starts at the end of the Program Files path, so subPath is
        // everything below it.
        string subPath = BaseFolder.Substring(BaseFolder.IndexOf(Path.DirectorySeparatorChar, programsFolder.Length) + 1);
        if (!IOHelper.DirExists(Path.Combine(sBaseStoreFolder, h.cz.싍싛())) && !IOHelper.FileExists(Path.Combine(sBaseStoreFolder, h.cz.싳슑()))) {
          sBaseStoreFolder = Path.Combine(virtualStoreFolder, Path.Combine(basePath, subPath));
        }
      }
      return sBaseStoreFolder;
    }

    private bool CheckAppIdFileExists(string subfolder = "") {
      if (subfolder.Length > 0) {
        return InBaseFolder(Path.Combine(subfolder, h.cz.싳쌇()));
      }
      return InBaseFolder(h.cz.싳쌇());
    }

    /// <summary>
    /// Writes the id as decimal text, for example 244210 becomes "244210". It returns true when the
    /// file already existed or was written, and false after logging a write failure.
    /// </summary>
    private bool CreateAppIdFile(int appId, string subfolder = "") {
      if (!CheckAppIdFileExists(subfolder)) {
        try {
          if (subfolder.Length > 0) {
            File.WriteAllText(Path.Combine(BaseFolder, subfolder, h.cz.싳쌇()), appId.ToString());
          } else {
            File.WriteAllText(Path.Combine(BaseFolder, h.cz.싳쌇()), appId.ToString());
          }
          return true;
        } catch (Exception ex) {
          Vars.Log.Append(h.cz.싳싲(), ex.Message);
        }
      } else {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Deletion is gated on the game's flag, even when a subfolder is given. When that flag is
    /// true, nothing is deleted and the result is true.
    /// </summary>
    private bool RemoveAppIdFile(string subfolder = "") {
      if (!_appIdFileExisted) {
        string file = Path.Combine(BaseFolder, h.cz.싳쌇());
        if (subfolder.Length > 0) {
          file = Path.Combine(BaseFolder, subfolder, h.cz.싳쌇());
        }
        return IOHelper.FileDelete(file);
      }
      return true;
    }

    private bool InBaseFolder(string sFilename) {
      return IOHelper.FileExists(IOHelper.CorrectPath(Path.Combine(BaseFolder, sFilename)));
    }

    private bool InInstallFolder(string sFilename) {
      return IOHelper.FileExists(IOHelper.CorrectPath(Path.Combine(InstallFolder, sFilename)));
    }

    private void ISIPopulateProfiles(string path) {
      ISIPopulateProfiles(path, h.cz.싳싾(), h.cz.싳싋());
    }

    /// <summary>
    /// Each subfolder of path is a profile only if it contains a file named after the folder plus
    /// plrExt. For example, a folder "Player1" needs "Player1" plus plrExt inside it. A file named
    /// with the fixed multiplayer base name plus multiplayerExt is optional. A missing path leaves
    /// Profiles cleared.
    /// </summary>
    private void ISIPopulateProfiles(string path, string plrExt, string multiplayerExt) {
      Profiles.Clear();
      if (IOHelper.DirExists(path)) {
        // each folder is considered a "profile", with profile name as its folder name
        foreach (string sDir in Directory.GetDirectories(path)) {
          // each player profile folder should have a file with the same folder name plus the profile extension
          string sProfileName = Path.GetFileName(sDir) + plrExt;
          if (IOHelper.FileExists(Path.Combine(sDir, sProfileName))) {
            var profile = new GameProfileInfo(Path.GetFileName(sDir), Path.Combine(sDir, sProfileName));
            if (IOHelper.FileExists(Path.Combine(sDir, h.cz.싳싽() + multiplayerExt))) {
              profile.MultiplayerFile = Path.Combine(sDir, h.cz.싳싽() + multiplayerExt);
            }
            Profiles.Add(profile.ProfileName, profile);
          }
        }
      }
    }

    /// <summary>
    /// Adds three fixed options. Their keys must not already exist, which holds because Reset
    /// cleared Options before detection.
    /// </summary>
    private void ISIOptions() {
      Options.Add(h.cz.싳슟(), new GameOptionInfo(h.cz.싳슟(), h.cz.싳쌈(), true, false));
      Options.Add(h.cz.싳슼(), new GameOptionInfo(h.cz.싳슼(), h.cz.싳싍(), false, false, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
      Options.Add(h.cz.싳싳(), new GameOptionInfo(h.cz.싳싳(), h.cz.싳쌊(), true, false, GameOptionInfo.InfoType.Server));
    }
    #endregion Detection

    #region Supported Games
    /// <summary>
    /// Typical rF1-style detector: a marker executable in BaseFolder, or a matching Sim, claims the
    /// folder. It then sets the names, checks the game and dedicated executables in InstallFolder,
    /// places DocumentsDir under the user's documents and sets the rF1 flag that SetupISIGames
    /// reads.
    /// </summary>
    private bool Is_ACTC() {
      if (InBaseFolder(h.cz.싳싁()) || Sim == h.cz.싳싮()) {
        Vars.Log.Append(h.cz.싳싷());

        Sim = h.cz.싳싮();
        Title = h.cz.싳슏();

        FileName = h.cz.싳싁();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳슌();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슏());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    private bool Is_ACTC3() {
      // Two files must both be present in the base folder, not just the executable.
      if ((InBaseFolder(h.cz.싳슗()) && InBaseFolder(h.cz.싳슛())) || Sim == h.cz.싳싨()) {
        Vars.Log.Append(h.cz.싳슽());

        Sim = h.cz.싳싨();
        Title = h.cz.싳슍();

        FileName = h.cz.싳슗();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳싏();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳싐());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    private bool Is_ARCA() {
      if (InBaseFolder(h.cz.싳싢()) || Sim == h.cz.싳싰()) {
        Vars.Log.Append(h.cz.싳싻());

        Sim = h.cz.싳싰();
        Title = h.cz.싳슥();

        FileName = h.cz.싳싢();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳싪();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슥());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    private bool Is_Automobilista() {
      if (InBaseFolder(h.cz.싳슿()) || Sim == h.cz.싳슓()) {
        Vars.Log.Append(h.cz.싳싶());

        Sim = h.cz.싳슓();
        Title = h.cz.싳심();

        FileName = h.cz.싳슿();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳싊();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳심());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Any of three files claims the folder. With the game executable present, an app id file is
    /// made sure to exist and a dedicated server is looked for in a subfolder. Without it the game
    /// cannot be started, and a dedicated server executable found directly in the base folder is
    /// used instead.
    /// </summary>
    private bool Is_AssettoCorsa() {
      if (InBaseFolder(h.cz.싳싼()) || InBaseFolder(h.cz.싳싙()) || InBaseFolder(h.cz.싳싯()) || Sim == h.cz.싳싺()) {
        Vars.Log.Append(h.cz.싳슔());

        Sim = h.cz.싳싺();
        Title = h.cz.싳슱();
        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슱());
        if (InBaseFolder(h.cz.싳싼())) {
          // Whether the file existed is recorded before creating it, so only a file this instance
          // created is removed later.
          _appIdFileExisted = CheckAppIdFileExists();
          if (!_appIdFileExisted) {
            CreateAppIdFile(244210);
          }
          FileName = h.cz.싳싄();
          // Startability is checked on the marker executable, while FileName holds a different
          // value that CheckAndFixGameFilenames resolves afterwards.
          CanBeStarted = InInstallFolder(h.cz.싳싼());

          if (InBaseFolder(Path.Combine(h.cz.싳쌀(), h.cz.싳싙()))) { //special deployed dedicated exe
            DediName = h.cz.싳쌂();
            // DediName holds one value while startability is checked on the executable inside the
            // subfolder.
            DediCanBeStarted = InInstallFolder(Path.Combine(h.cz.싳쌀(), h.cz.싳싙()));
          }
        } else {
          CanBeStarted = false;
          if (InBaseFolder(h.cz.싳싙())) {
            DediName = h.cz.싳싙();
            DediCanBeStarted = InInstallFolder(DediName);
          } else if (InBaseFolder(h.cz.싳싯())) {
            DediName = h.cz.싳싯();
            DediCanBeStarted = InInstallFolder(DediName);
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Accepts the marker pair either in BaseFolder or in a known subfolder of it.
    /// </summary>
    private bool Is_DCS() {
      if ((InBaseFolder(h.cz.싳싿()) && InBaseFolder(h.cz.싳슴())) ||
        (InBaseFolder(Path.Combine(h.cz.싳슶(), h.cz.싳싿())) && InBaseFolder(Path.Combine(h.cz.싳슶(), h.cz.싳슴()))) || Sim == h.cz.싳쌉()) {
        Vars.Log.Append(h.cz.싳쌄());

        Sim = h.cz.싳쌉();
        Title = h.cz.싳싵();

        // If the user pointed at the subfolder itself, this steps up one level so BaseFolder is
        // the parent and InstallFolder is rebuilt under it.
        if (BaseFolder.ToLowerInvariant().EndsWith(h.cz.싳슶())) {
          BaseFolder = Directory.GetParent(BaseFolder).FullName;
        }

        InstallFolder = Path.Combine(BaseFolder, h.cz.싳슶());

        SavedGamesDir = Path.Combine(Vars.UserSavedGames, h.cz.싳싵());
        string saveGameSubfolder = h.cz.싲();
        // The text file's content is trimmed and compared against two accepted values ignoring
        // case. Only then does SavedGamesDir switch to a name built from a fixed prefix plus that
        // content, so any other content keeps the default folder.
        if (File.Exists(Path.Combine(BaseFolder, h.cz.싳싥()))) {
          saveGameSubfolder = File.ReadAllText(Path.Combine(BaseFolder, h.cz.싳싥()));
          if (saveGameSubfolder.Trim().Equals(h.cz.싳실(), StringComparison.OrdinalIgnoreCase) ||
              saveGameSubfolder.Trim().Equals(h.cz.싳슪(), StringComparison.OrdinalIgnoreCase)) {
            Vars.Log.Append(h.cz.싳싔() + saveGameSubfolder.Trim());
            SavedGamesDir = Path.Combine(Vars.UserSavedGames, h.cz.싳싌() + saveGameSubfolder.Trim());
          }
        }

        // The game and the dedicated server are the same executable.
        FileName = h.cz.싳슣();
        CanBeStarted = InInstallFolder(FileName);
        DediName = h.cz.싳슣();
        DediCanBeStarted = InInstallFolder(DediName);

        //DCS tweaks (options)
        Options.Add(h.cz.싳싩(), new GameOptionInfo(h.cz.싳싩(), h.cz.싳승()   , false, true, GameOptionInfo.InfoType.Client));
        Options.Add(h.cz.싳슚(), new GameOptionInfo(h.cz.싳싞(), h.cz.싳슕(), false, true, GameOptionInfo.InfoType.Client));
        Options.Add(h.cz.싳습(), new GameOptionInfo(h.cz.싳슯(), h.cz.싳슨(), false, true, GameOptionInfo.InfoType.Client));
        Options.Add(h.cz.싳싡(), new GameOptionInfo(h.cz.싳싡(), h.cz.싳식(), false, true, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
        Options.Add(h.cz.싳슬(), new GameOptionInfo(h.cz.싳슬(), h.cz.싳싣(), false, true, GameOptionInfo.ParameterType.FromInputBox, GameOptionInfo.InfoType.Client));
        //DCS tweaks (server options for dedicated)
        Options.Add(h.cz.싳싕(), new GameOptionInfo(h.cz.싳싕(), h.cz.싳싕(), true,false, GameOptionInfo.InfoType.Server));
        Options.Add(h.cz.싳슺(), new GameOptionInfo(h.cz.싳슺(), h.cz.싳슺(), true, false, GameOptionInfo.InfoType.Server));
        Options.Add(h.cz.싳슧(), new GameOptionInfo(h.cz.싳슧(), h.cz.싳슧(), true, true, GameOptionInfo.InfoType.Server));

        return true;
      }
      return false;
    }

    private bool Is_F1Challenge() { // F1 Challenge '99-'02
      if (InBaseFolder(h.cz.싳슞()) || Sim == h.cz.싳슦()) {
        Vars.Log.Append(h.cz.싳슘());

        Sim = h.cz.싳슦();
        Title = h.cz.싳싛();

        FileName = h.cz.싳슞();
        CanBeStarted = InInstallFolder(FileName);
        return true;
      }
      return false;
    }

    private bool Is_FTruck() {
      if (InBaseFolder(h.cz.싳싸()) || Sim == h.cz.싳싆()) {
        Vars.Log.Append(h.cz.싳싴());

        Sim = h.cz.싳싆();
        Title = h.cz.싳슐();

        FileName = h.cz.싳싸();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳싟();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슐());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    //look for GTSC since 1.7 version using FileVersion (more reliable than exe size) and CompanyName and FileDescription attributes
    private bool Is_GSC2013() {
      // Shares its marker executable with Is_GSC. This method claims only builds with file version
      // at least 1.7 whose lowercased description and company match fixed values. If the version
      // info cannot be read or parsed, the defaults above stay, so the check fails.
      if (InBaseFolder(h.cz.싳싓()) || Sim == h.cz.싳슷()) {
        string fileVersionCompany = h.cz.싲();
        string fileVersionDescr = h.cz.싲();
        Version fileVersion = new Version(h.cz.싳싱());
        try {
          var fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(BaseFolder, h.cz.싳싓()));
          fileVersion = new Version(fileVersionInfo.FileVersion);
          fileVersionCompany = fileVersionInfo.CompanyName.ToLowerInvariant();
          fileVersionDescr = fileVersionInfo.FileDescription.ToLowerInvariant();
        } catch {
          //ignored
        }
        if (fileVersion >= new Version(1, 7, 0, 0) && fileVersionDescr == h.cz.싳슭() && fileVersionCompany == h.cz.싳싘()) {
          Vars.Log.Append(h.cz.싳싗());

          Sim = h.cz.싳슷();
          Title = h.cz.싳싃();

          FileName = h.cz.싳싓();
          CanBeStarted = InInstallFolder(FileName);

          DediExtensionFilter.Add(h.cz.싳싹());
          DediName = h.cz.싳슝();
          DediCanBeStarted = InInstallFolder(DediName);

          DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳싃());
          _isRFactor1Compatible = true;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Claims the shared executable only when its file version is below 1.7, or when reading the
    /// version fails and the default version is below 1.7.
    /// </summary>
    private bool Is_GSC() {
      if (InBaseFolder(h.cz.싳싓()) || Sim == h.cz.싳싀()) { //GTSC < 1.7
        Version fileVersion = new Version(h.cz.싳싱());
        try {
          fileVersion = new Version(FileVersionInfo.GetVersionInfo(Path.Combine(BaseFolder, h.cz.싳싓())).FileVersion);
        } catch {
          //ignored
        }
        if (fileVersion < new Version(1, 7, 0, 0)) {
          Vars.Log.Append(h.cz.싳슳());

          Sim = h.cz.싳싀();
          Title = h.cz.싳싎();

          FileName = h.cz.싳싓();
          CanBeStarted = InInstallFolder(FileName);

          DediExtensionFilter.Add(h.cz.싳싹());
          DediName = h.cz.싳슝();
          DediCanBeStarted = InInstallFolder(DediName);

          DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳싎());
          _isRFactor1Compatible = true;
          return true;
        }
      }
      return false;
    }

    private bool Is_GTL() {
      if (InBaseFolder(h.cz.싳슫()) || Sim == h.cz.싳슜()) {
        Vars.Log.Append(h.cz.싳싇());

        Sim = h.cz.싳슜();
        Title = h.cz.싳슮();

        FileName = h.cz.싳슫();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳싧();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슮());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    private bool Is_GTR2() {
      if (InBaseFolder(h.cz.싳시()) || Sim == h.cz.싳싖()) {
        Vars.Log.Append(h.cz.싳슰());

        Sim = h.cz.싳싖();
        Title = h.cz.싳싦();

        FileName = h.cz.싳시();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.싳슾();
        DediCanBeStarted = InInstallFolder(DediName);

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳싦());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Either marker file, or a matching Sim, claims the folder. BaseFolder is re-pointed to the
    /// skins folder under the game's documents folder, and the game is marked startable without any
    /// file check.
    /// </summary>
    private bool Is_IRacing() {
      if (InBaseFolder(h.cz.싳싚()) || InBaseFolder(h.cz.싳슒()) || Sim == h.cz.싳슩()) {
        Vars.Log.Append(h.cz.싳쌋());

        Sim = h.cz.싳슩();
        Title = h.cz.싳스();
        InstallFolder = h.cz.싲();

        FileName = h.cz.싳슠();
        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳스());
        CustomSkinsDir = Path.Combine(DocumentsDir, h.cz.싳슡());
        BaseFolder = CustomSkinsDir;

        CanBeStarted = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// The version info is read from Vars.BaseFolder. The description must contain the Sim
    /// identifier, and the game is marked startable without any file check.
    /// </summary>
    private bool Is_Marcas() {
      if (InBaseFolder(h.cz.싳싅()) || Sim == h.cz.싳슖()) {
        string fileVersionCompany = h.cz.싲();
        string fileVersionDescr = h.cz.싲();
        Version fileVersion = new Version(1, 0, 0, 0);
        try {
          var fileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(Vars.BaseFolder, h.cz.싳싅()));
          fileVersion = new Version(fileVersionInfo.FileVersion);
          fileVersionCompany = fileVersionInfo.CompanyName.ToLowerInvariant();
          fileVersionDescr = fileVersionInfo.FileDescription.ToLowerInvariant();
        } catch {
          //ignored
        }
        if (fileVersion >= new Version(1, 7, 0, 0) && fileVersionDescr.ToLowerInvariant().Contains(h.cz.싳슖()) && fileVersionCompany == h.cz.싳싘()) {
          Vars.Log.Append(h.cz.싳싫());

          Sim = h.cz.싳슖();
          Title = h.cz.싳슎();

          FileName = h.cz.싳싅();
          CanBeStarted = true;

          DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.싳슎());
          _isRFactor1Compatible = true;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// When both executables exist, the second one is preferred.
    /// </summary>
    private bool Is_NKPro() {
      if (InBaseFolder(h.cz.싳슙()) || InBaseFolder(h.cz.싳슻()) || Sim == h.cz.싳쌅()) {
        Vars.Log.Append(h.cz.싳싈());

        Sim = h.cz.싳쌅();
        Title = h.cz.싳싑();

        FileName = h.cz.싳슙();
        if (InBaseFolder(h.cz.싳슻())) {
          FileName = h.cz.싳슻();
        }
        CanBeStarted = InInstallFolder(FileName);

        return true;
      }
      return false;
    }

    private bool Is_NR2003() {
      if (InBaseFolder(h.cz.싳슸()) || Sim == h.cz.싳슢()) {
        Vars.Log.Append(h.cz.싳신());

        Sim = h.cz.싳슢();
        Title = h.cz.싳슲();

        FileName = h.cz.싳슸();
        CanBeStarted = InInstallFolder(FileName);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Two layouts are accepted. In the first, the executable sits in BaseFolder. In the second,
    /// BaseFolder is the game's folder under user documents, with a known subfolder and a cfg file,
    /// and the install folder comes from Steam or from that cfg. Both then share the documents and
    /// skins setup below, which may still fail and Reset the state.
    /// </summary>
    private bool Is_GTREvo() {
      if (InBaseFolder(h.cz.싳쌃()) || Sim == h.cz.싳싒()) {
        Vars.Log.Append(h.cz.싳싂());

        Sim = h.cz.싳싒();
        Title = h.cz.싳쌁();

        FileName = h.cz.싳쌃();
        CanBeStarted = InInstallFolder(FileName);

        DediName = h.cz.싳쌆();
        DediCanBeStarted = InInstallFolder(DediName);

        DediExtensionFilter.Add(h.cz.싳싹());
      } else if (BaseFolder.StartsWith(Vars.UserDocuments, StringComparison.OrdinalIgnoreCase) &&
                 BaseFolder.EndsWith(h.cz.싳싉(), StringComparison.OrdinalIgnoreCase) &&
                 IOHelper.DirExists(Path.Combine(BaseFolder, h.cz.쌊십())) &&
                 InBaseFolder(h.cz.쌊슑())) {
        Vars.Log.Append(h.cz.쌊쌇());

        Sim = h.cz.싳싒();
        Title = h.cz.싳쌁();

        FileName = h.cz.싳쌃();
        DediName = h.cz.싳쌆();

        DediExtensionFilter.Add(h.cz.싳싹());

        // When this lookup gives nothing, the first line of the cfg file is used instead.
        string installFolder = Steam.SteamInfo.GetGameInstallationPath(8600u);

        if (installFolder == h.cz.싲()) {
          if (IOHelper.FileExists(Path.Combine(BaseFolder, h.cz.쌊슑()))) {
            string[] cfgLines = File.ReadAllLines(Path.Combine(BaseFolder, h.cz.쌊슑()));
            if (cfgLines.Length != 0) {
              // A first line without '=' gives an empty path, which is rejected below.
              installFolder = cfgLines[0].IndexOf('=') >= 0 ? cfgLines[0].Split('=')[1] : h.cz.싲();
              if (string.IsNullOrEmpty(installFolder)) {
                installFolder = h.cz.싲();
              }
              Vars.Log.Append(h.cz.쌊싲() + installFolder.ToLowerInvariant().Trim());
            }
          }
          // Three characters or fewer rejects drive roots such as "C:\". A rejection closes the
          // main form, resets all state and fails detection.
          if (installFolder.Length <= 3 || !IOHelper.DirExists(installFolder)) {
            Vars.Log.Append(h.cz.쌊싾());
            MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싋(), installFolder));
            Vars.frmSync.Close();
            Reset();
            return false;
          }
        }

        // GetFullPath turns a relative cfg value into an absolute path, and BaseFolder follows the
        // install folder.
        InstallFolder = Path.GetFullPath(installFolder);
        BaseFolder = InstallFolder;
        CanBeStarted = InInstallFolder(FileName);
        DediCanBeStarted = InInstallFolder(DediName);
      }

      // This runs only when one of the two branches above set Sim.
      if (Sim.Length > 0) {
        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.쌊싽(), h.cz.싳싉());
        CustomSkinsDir = Path.Combine(DocumentsDir, h.cz.쌊슟());

        if (!IOHelper.DirExists(CustomSkinsDir)) {
          // When the skins folder is missing, the parent documents folder's cfg file names an
          // alternative. Its value is lowercased, trimmed and must be a real path longer than
          // three characters.
          CustomSkinsDir = Directory.GetParent(CustomSkinsDir).FullName;
         if (IOHelper.FileExists(Path.Combine(CustomSkinsDir, h.cz.쌊쌈()))) {
            string[] cfgLines = File.ReadAllLines(Path.Combine(CustomSkinsDir, h.cz.쌊쌈()));
            if (cfgLines.Length != 0) {
              string path = cfgLines[0].IndexOf('=') >= 0 ? cfgLines[0].Split('=')[1].ToLowerInvariant().Trim() : h.cz.싲();
              Vars.Log.Append(h.cz.쌊슼() + path);
              if (path.Length <= 3 || !IOHelper.DirExists(path)) {
                Vars.Log.Append(h.cz.쌊싍());
                MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싳(), path));
                Vars.frmSync.Close();
                Reset();
                return false;
              }
              CustomSkinsDir = Path.GetFullPath(path);
            }
          } else {
            // Without that cfg file detection fails the same way: error, close, Reset.
            Vars.Log.Append(h.cz.쌊쌊());
            MsgBox.Error(Vars.Lang.GetString(h.cz.쌊싳(), CustomSkinsDir));
            Vars.frmSync.Close();
            Reset();
            return false;
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Three layouts are tried in order: the executable in BaseFolder, BaseFolder already being the
    /// game subfolder (which steps up one level), or BaseFolder being the parent of a folder named
    /// after the sim. The first match sets the folders.
    /// </summary>
    private bool Is_Panthera() {
      bool bDetected = false;

      if (InBaseFolder(h.cz.쌊싁()) || Sim == h.cz.쌊싮()) {
        if (IOHelper.DirExists(Path.Combine(BaseFolder, h.cz.쌊싷()))) {
          InstallFolder = Path.Combine(BaseFolder, h.cz.쌊싷());
        }
        bDetected = true;
      }

      if (!bDetected && InBaseFolder(h.cz.쌊슏())) { //if already in Game subfolder
        InstallFolder = BaseFolder;
        BaseFolder = Directory.GetParent(BaseFolder).FullName;
        bDetected = true;
      }

      //if base is Steam default
      if (!bDetected && InBaseFolder(Path.Combine(h.cz.쌊싮(), h.cz.쌊싁()))) {
        BaseFolder = Path.Combine(BaseFolder, h.cz.쌊싮());
        if (IOHelper.DirExists(Path.Combine(BaseFolder, h.cz.쌊싷()))) {
          InstallFolder = Path.Combine(BaseFolder, h.cz.쌊싷());
        }
        bDetected = true;
      }

      if (bDetected) {
        Vars.Log.Append(h.cz.쌊싹());

        Sim = h.cz.쌊싮();
        Title = h.cz.쌊슌();

        FileName = h.cz.쌊슏();
        CanBeStarted = InInstallFolder(FileName);

        // The dedicated server name and extensions are cleared, so this sim never reports a
        // dedicated server.
        DediExtensionFilter.Clear();//clear filename extensions
        DediName = h.cz.싲();

        return true;
      }
      return false;
    }

    /// <summary>
    /// DediCanBeStarted is not set here, so it keeps the false value from Reset, and LogDetectedSim
    /// skips the dedicated server block.
    /// </summary>
    private bool Is_RFactor() {
      if (InBaseFolder(h.cz.쌊슗()) || Sim == h.cz.쌊슛()) {
        Vars.Log.Append(h.cz.쌊싨());

        Sim = h.cz.쌊슛();
        Title = h.cz.쌊슽();

        FileName = h.cz.쌊슗();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.쌊슍();

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.쌊슽());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// If a marker file shows BaseFolder is one level too deep, this steps up first and remembers
    /// it. The candidate subfolders are then checked in list order for the game or server
    /// executable. The first one in the list means BaseFolder is itself the install folder, so it
    /// steps up again. The other two set InstallFolder below BaseFolder.
    /// </summary>
    private bool Is_RFactor2() {
      List<string> rF2Subfolders = new List<string>(new string[] { h.cz.슔(), h.cz.쌊싏(), h.cz.쌊싐() });
      string subFolderFound = h.cz.싲();
      bool baseFolderDepthIncreased = false;

      if (InBaseFolder(h.cz.쌊싢())) {
        BaseFolder = Directory.GetParent(BaseFolder).FullName;
        baseFolderDepthIncreased = true;
      }

      foreach (string subfolder in rF2Subfolders) {
        if (InBaseFolder(Path.Combine(subfolder, h.cz.쌊싰())) || InBaseFolder(Path.Combine(subfolder, h.cz.쌊싻()))) {
          subFolderFound = subfolder;
          break;
        }
      }
      if (subFolderFound.Length > 0) { //one of rFactor2 paths found
        if (subFolderFound.Equals(h.cz.쌊싐(), StringComparison.OrdinalIgnoreCase) || subFolderFound.Equals(h.cz.쌊싏(), StringComparison.OrdinalIgnoreCase)) {
          InstallFolder = Path.Combine(BaseFolder, subFolderFound);
        } else if (subFolderFound == h.cz.슔()) { //if rF2 exe is "inside" rFactor2 folder, go 1 level up subfolder "rFactor2"
          InstallFolder = BaseFolder;
          BaseFolder = Directory.GetParent(BaseFolder).FullName;
        }

        Vars.Log.Append(h.cz.쌊슥());

        Sim = h.cz.싍싸();
        Title = h.cz.쌊싪();

        FileName = h.cz.쌊싰();
        DediName = h.cz.쌊싻();
        CanBeStarted = InInstallFolder(FileName);
        DediCanBeStarted = InInstallFolder(DediName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.쌊슽());

        //if call is from custom sync_plugin, fileName can be spotted on alternate folder
        if (InBaseFolder(Path.Combine(h.cz.쌊슿(), h.cz.쌊싢()))) {
          // When the alternate executable exists under BaseFolder, FileName is replaced with a
          // combined relative path and startability is rechecked.
          FileName = Path.Combine(h.cz.싯(), h.cz.쌊슿(), h.cz.쌊싢());
          CanBeStarted = InInstallFolder(FileName);
        }

        //redetection of BaseFolder on custom layouts with userdata folder is some "default folder".
        string savedBaseFolder = BaseFolder;
        // The first line of an optional cfg file can name another existing folder to use as
        // BaseFolder. Read errors are ignored and leave BaseFolder as it is.
        try {
          if (InBaseFolder(Path.Combine(h.cz.쌊슓(), h.cz.쌊싶()))) {
            string[] cfgLines = File.ReadAllLines(Path.Combine(BaseFolder, h.cz.쌊슓(), h.cz.쌊싶()));
            if (cfgLines.Length != 0 && IOHelper.DirExists(cfgLines[0].Trim())) {
              savedBaseFolder = cfgLines[0].Trim();
              savedBaseFolder = savedBaseFolder.Length > 0 ? new DirectoryInfo(savedBaseFolder).FullName : BaseFolder;
            }
          }
        } catch {
          //ignored
        }

        // FixPath makes the comparison ignore a trailing separator, so "C:\a" and "C:\a\" count as
        // the same folder and cause no change.
        if (FixPath(BaseFolder) != FixPath(savedBaseFolder) && savedBaseFolder != h.cz.쌊심()) { //if not error reading cfgLines[0].Trim()
          BaseFolder = savedBaseFolder;
        }

        return true;
      }
      // Undoes the early step up, so the next detector sees the original folder.
      if (baseFolderDepthIncreased) { // restore previous value in cas of error
        BaseFolder = Vars.BaseFolder;
      }
      return false;
    }

    /// <summary>
    /// Game executable only. No dedicated server or rF1 flag is set.
    /// </summary>
    private bool Is_NfsShift() { // Need for Speed: Shift
      if (InBaseFolder(h.cz.쌊싊()) || Sim == h.cz.쌊싼()) {
        Vars.Log.Append(h.cz.쌊싙());

        Sim = h.cz.쌊싼();
        Title = h.cz.쌊싯();

        FileName = h.cz.쌊싊();
        CanBeStarted = InInstallFolder(FileName);
        return true;
      }
      return false;
    }

    /// <summary>
    /// An rF1-style detector whose DocumentsDir uses a name different from Title. DediCanBeStarted
    /// stays false from Reset.
    /// </summary>
    private bool Is_TC2000() {
      if (InBaseFolder(h.cz.쌊싺()) || Sim == h.cz.쌊슔()) {
        Vars.Log.Append(h.cz.쌊슱());

        Sim = h.cz.쌊슔();
        Title = h.cz.쌊싄();

        FileName = h.cz.쌊싺();
        CanBeStarted = InInstallFolder(FileName);

        DediExtensionFilter.Add(h.cz.싳싹());
        DediName = h.cz.쌊쌀();

        DocumentsDir = Path.Combine(Vars.UserDocuments, h.cz.쌊쌂());
        _isRFactor1Compatible = true;
        return true;
      }
      return false;
    }
    #endregion Supported Games
  }
}
