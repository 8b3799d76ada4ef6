using System;
using System.Windows.Forms;
using RenmeNo.Itinerary.InvokeApp;
using Xunit;

namespace RenmeNo.Itinerary.Tests
{
    /// <summary>
    /// Runs under the X display in DISPLAY (xvfb-run in the README's command), where Mono shows a
    /// Form as a top-level X window named after its Text.
    /// </summary>
    public class Win32HandlingTests
    {
        [Fact]
        public void FindsAShownWindowByTitleReadsItsTextAndBringsItToTheFront()
        {
            string title = "Itinerary " + Guid.NewGuid().ToString("N");
            using (var form = new Form { Text = title })
            {
                form.Show();
                Application.DoEvents();

                int handle = Win32Handling.FindWindow(null, title);

                Assert.NotEqual(0, handle);
                Assert.Equal(handle, Win32Handling.FindWindowNative(null, title).ToInt32());
                Assert.Equal(handle, Win32Handling.FindWindowEx(IntPtr.Zero, IntPtr.Zero, null, title).ToInt32());
                Assert.Equal(title, Win32Handling.GetControlText(new IntPtr(handle)));
                Assert.NotEqual(IntPtr.Zero, Win32Handling.SetForegroundWindow(new IntPtr(handle)));
            }
        }

        [Fact]
        public void FindsNoWindowForAnUnknownTitleAndNoTextForNoWindow()
        {
            Assert.Equal(0, Win32Handling.FindWindow(null, "No window " + Guid.NewGuid().ToString("N")));
            Assert.Equal(string.Empty, Win32Handling.GetControlText(IntPtr.Zero));
        }
    }
}
