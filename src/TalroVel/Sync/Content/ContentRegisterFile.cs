namespace TalroVel.Sync.Content
{
    /// <summary>
    /// One file in a ContentRegister: the name relative to the game folder, size, timestamp and
    /// hash as they were when registered. Obsolete marks a file that is no longer current for its
    /// series (outdated, not listed any more, or left behind by a failed delete).
    /// </summary>
    public class ContentRegisterFile
    {
        public string Name;
        public long Size;
        public long Timestamp;
        public string Hash;
        public bool Obsolete;

        public ContentRegisterFile(string name, long size, long timestamp, string hash, bool obsolete)
        {
            Name = name ?? string.Empty;
            Size = size;
            Timestamp = timestamp;
            Hash = hash ?? string.Empty;
            Obsolete = obsolete;
        }

        public override string ToString()
        {
            return string.Format("Name='{0}' Size={1} timestamp={2} hash={3} obsolete={4}", Name, Size, Timestamp, Hash, Obsolete);
        }
    }
}
