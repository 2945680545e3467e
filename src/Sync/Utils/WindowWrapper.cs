/*
 * Exposes a raw native window handle as an IWin32Window, usable as a dialog owner.
 */
using System;
using System.Windows.Forms;

namespace Sync.Utils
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
