/*
 * Wraps a raw window handle as an IWin32Window so it can be passed as the owner of Windows Forms
 * dialogs.
 */
using System;
using System.Windows.Forms;

namespace TalroVel.Sync.Utils
{
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
