using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace RenmeNo.Itinerary.InvokeApp
{
    /// <summary>
    /// Provides several methods for Win32 interactions.
    /// </summary>
    public static class Win32Handling
    {
#pragma warning disable 1591
        //Several window messages used in the following code.
        private const int WM_CLOSE = 0x0010;    // close the window
        private const int BN_CLICKED = 245;     // Pressing the button
        private const int WM_GETTEXT = 13;      // Obtaining the text of the window.
        private const int WM_GETTEXTLENGTH = 14;    // Get the text length of the window. This text length is used in the WM_GETTEXT window message. This gets passed as the wParam argument.
        private const int WM_LBUTTONDOWN = 0x0201;  // left mouse button pressed
        private const int WM_LBUTTONUP = 0x0202;    // left mouse button released

        //------------------------- Obtaining a window's handle ---------------------------------
        // Several ways exist. To obtain the handle of a window, we can use any of the following:
        // 1. Label Coord Method
        // 2. FindWindow() Method Using the Window Caption
        // 3. FindWindowEx() Method Using mngWinClass and App Title
        // 4. FindWindowEx() Method Using mngWinClass Only
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(
          string lpClassName, // pointer to class name 
          string lpWindowName // pointer to window name 
        );

        /// <summary>
        /// Overloads differ in how lParam is marshalled: an IntPtr, a StringBuilder that receives
        /// text, or a plain int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern int SendMessage(
            int hWnd,       // handle to destination window 
            int msg,    // message 
            int wParam, // first message parameter 
            IntPtr lParam   // second message parameter 
        );

        /// <summary>
        /// The StringBuilder is filled in place by the target window, so its capacity must already
        /// be large enough when the call is made.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern bool SendMessage(
            IntPtr hWnd,   // handle to destination window 
            UInt32 Msg,    // message 
            int wParam, // first message parameter 
            StringBuilder lParam     // second message parameter 
        ); // WARNING: may cause out of memory with huge # lines of output

        /// <summary>
        /// Used for messages whose parameters are plain numbers, such as the length query; the
        /// result is the message's own return value.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true)]
        public static extern IntPtr SendMessage(
            int hWnd, // Handle to the window we're trying to communicate with...
            int Msg, // Message that we're trying to send. Could be any message from the table (Ex. WM_MOVE)
            int wparam,
            int lparam
        );

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindowNative(
            string className,
            string windowName
            );

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern IntPtr SetForegroundWindowNative(IntPtr hWnd);


        [DllImport("user32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
        public static extern IntPtr FindWindowEx(
            IntPtr parentHandle, // Handle to parent window
            IntPtr childAfter,  // Handle to child window in the list of the window's children
            string className,   // Name of the class the window must match
            string windowTitle  // Caption of the window
        );
        #pragma warning restore 1591

        /// <summary>
        /// Gets the text from the control whose handle is hWnd.
        /// </summary>
        /// <param name="hWnd">The Win32 unmanaged handle of the window.</param>
        /// <returns>The contents of the control.</returns>
        /// <remarks>To obtain <paramref name="hWnd"/>, use the FindWindowEx method.</remarks>
        public static string GetControlText(IntPtr hWnd)
        {
            // Starts empty so that a control with no text, or one whose length query returns zero
            // or less, yields an empty string rather than null.
            StringBuilder control = new StringBuilder();
            // WM_GETTEXTLENGTH returns the length without the terminating null, so the buffer
            // below is sized from it before any text is copied.
            int numberOfChars = SendMessage((int)hWnd, Win32Handling.WM_GETTEXTLENGTH, 0, 0).ToInt32();
            if (numberOfChars > 0)
            {
                // One extra slot holds the terminating null; for a 12-character caption the
                // capacity is 13, and passing that capacity as wParam stops the copy from running
                // past the buffer.
                control = new StringBuilder(numberOfChars + 1);
                // WM_GETTEXT copies at most wParam minus one characters, so text that grows between
                // the two calls comes back cut to the measured length.
                SendMessage(hWnd, WM_GETTEXT, control.Capacity, control);
            }
            return control.ToString();
        }

        /// <summary>
        /// Brings the window to the foreground and activates it.
        /// </summary>
        /// <param name="hWnd">The Win32 unmanaged handle of the window.</param>
        /// <returns>Nonzero if the window was brought to the foreground; otherwise zero.</returns>
        /// <remarks>To obtain <paramref name="hWnd"/>, use the FindWindowEx method.</remarks>
        public static IntPtr SetForegroundWindow(IntPtr hWnd)
        {
            // The call can fail and return zero when the caller is not allowed to change the
            // foreground window, so callers should check the result.
            return SetForegroundWindowNative(hWnd);
        }

    }
}
