using System;

namespace TalroVel.Sync
{
    /// <summary>
    /// One page for frmViewer: the series it belongs to (0 and an empty name for the
    /// announcement), the address to show and the kind of page. ToString gives the text shown in
    /// the page list and the window title.
    /// </summary>
    public class ViewerInfo
    {
        public enum ViewerInfoType
        {
            Announcement,
            Changelog,
            Readme,
            Series
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public Uri ViewerUri { get; private set; }
        public ViewerInfoType Type { get; private set; }

        public ViewerInfo(int id, string name, Uri viewerUri, ViewerInfoType type)
        {
            Id = id;
            Name = name ?? string.Empty;
            ViewerUri = viewerUri;
            Type = type;
        }

        public override string ToString()
        {
            return Name.Length > 0 ? Type + ": " + Name : Type.ToString();
        }
    }
}
