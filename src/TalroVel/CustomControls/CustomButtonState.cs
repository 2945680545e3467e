/*
 * Lists the states a custom button is drawn in, numbered from one.
 */
using System.Windows.Forms;

namespace TalroVel.CustomControls
{
    public enum CustomButtonState : int
    {
        Normal = 1,
        Hot = 2,
        Pressed = 3,
        Disabled = 4,
        Focused = 5
    }
}
