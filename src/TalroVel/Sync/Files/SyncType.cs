namespace TalroVel.Sync.Files
{
    /// <summary>
    /// Whether a SyncItem is a file or a folder.
    /// </summary>
    public enum SyncType
    {
        File,
        Folder
    }
}
