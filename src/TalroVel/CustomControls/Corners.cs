using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace TalroVel.CustomControls
{
    /// <summary>
    /// Determines which corners are rounded
    /// </summary>
    [Flags]
    public enum Corners : int { None = 0, TopLeft = 1, TopRight = 2, BottomLeft = 4, BottomRight = 8, All = 15 }

}
