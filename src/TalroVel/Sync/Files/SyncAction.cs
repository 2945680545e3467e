namespace TalroVel.Sync.Files
{
    /// <summary>
    /// What a sync does with a SyncItem.
    /// </summary>
    public enum SyncAction
    {
        None,
        Delete
    }
}
