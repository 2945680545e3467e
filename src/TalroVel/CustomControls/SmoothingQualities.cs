/*
 * Names four smoothing levels, from None to HighQuality, numbered 0 to 3.
 */
using System.Windows.Forms;

namespace TalroVel.CustomControls
{
    public enum SmoothingQualities : int { None = 0, HighSpeed = 1, AntiAlias = 2, HighQuality = 3 }
}
