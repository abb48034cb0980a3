/*
 * Declares a named file-type filter for the browser dialogs and a wrapper that presents a native
 * window handle as an IWin32Window for Windows Forms.
 */
using System;
using System.Windows.Forms;

namespace SFB {
    public struct ExtensionFilter {
        public string Name;
        public string[] Extensions;
        public ExtensionFilter(string filterName, params string[] filterExtensions) {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public class WindowWrapper : IWin32Window {
        private IntPtr _hwnd;
        public WindowWrapper(IntPtr handle) { _hwnd = handle; }
        public IntPtr Handle { get { return _hwnd; } }
    }
}
