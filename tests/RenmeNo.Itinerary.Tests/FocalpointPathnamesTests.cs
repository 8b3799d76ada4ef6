/*
 * Sets all five LOCATIONMGR_ variables and builds FocalpointPathnames from the interop assembly
 * beside the test binaries. It then checks that each property comes back exactly as set, including
 * the trailing separator of the SWDIR value.
 */
using System;
using System.IO;
using RenmeNo.Itinerary.InvokeApp;
using Xunit;

namespace RenmeNo.Itinerary.Tests
{
    /// <summary>
    /// Sharing this collection with InstallerHelperTests keeps xUnit from running them in parallel,
    /// because both set process-wide environment variables.
    /// </summary>
    [Collection("Location manager settings")]
    public class FocalpointPathnamesTests
    {
        [Fact]
        public void ReadsTheFiveFoldersFromTheLocationManager()
        {
            Environment.SetEnvironmentVariable("LOCATIONMGR_CURRENTUSERDIR", "/desktop/user");
            Environment.SetEnvironmentVariable("LOCATIONMGR_DATADIR", "/desktop/data");
            Environment.SetEnvironmentVariable("LOCATIONMGR_MACHINEDIR", "/desktop/machine");
            Environment.SetEnvironmentVariable("LOCATIONMGR_SWDIR", "/desktop/sw/");
            Environment.SetEnvironmentVariable("LOCATIONMGR_WSTN", "WSTN01");

            var pathnames = new FocalpointPathnames(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Interop.LOCATIONMGRLib.dll"));

            Assert.Equal("/desktop/user", pathnames.CurrentUserDir);
            Assert.Equal("/desktop/data", pathnames.DATADIR);
            Assert.Equal("/desktop/machine", pathnames.MachineDir);
            Assert.Equal("/desktop/sw/", pathnames.SWDIR);
            Assert.Equal("WSTN01", pathnames.WSTN);
        }
    }
}
