/*
 * Each test gets a fresh folder tree from the constructor. The tree is seeded with the files a
 * setup leaves in the install folder, a plugin cache, and the settings that the location manager
 * and ApplicationData read. The test then calls Install or UnInstall and inspects the disk. Data
 * files move into the per-user RenmeNo/Itinerary folder and the DFL file into a fixed shared
 * folder. The plugin XML, with its placeholder replaced, goes into every PluginLocations folder
 * found. The source XML and the cache are deleted only when one such folder was found. Dispose
 * restores XDG_CONFIG_HOME and deletes the tree and the DFL copy.
 */
using System;
using System.IO;
using RenmeNo.Itinerary.InstallerLibrary;
using Xunit;

namespace RenmeNo.Itinerary.Tests
{
    /// <summary>
    /// Runs InstallerHelper against a desktop laid out in a temp folder: ApplicationData through
    /// XDG_CONFIG_HOME, the desktop's folders through the location manager stand-in's settings.
    /// </summary>
    [Collection("Location manager settings")]
    public class InstallerHelperTests : IDisposable
    {
        const string PluginXml = "RenmeNo.Itinerary.xml";
        const string DflFile = "ETicketRetrieval_10.dfl";

        // CommonProgramFiles is empty under Mono, so with MONO_IOMAP=all InstallDFL writes here,
        // to the folder that the desktop's own setup would have made.
        static readonly string DflFolder = Path.Combine("/", "Galileo International Shared", "UtaDAA", "DFL");

        readonly string _root;
        readonly string _appData;
        readonly string _installFolder;
        readonly string _swdir;
        readonly string _cachedPlugins;
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the test, which Dispose puts back.
        /// </summary>
        readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public InstallerHelperTests()
        {
            // A new GUID per test instance keeps test runs from seeing each other's files.
            _root = Path.Combine(Path.GetTempPath(), "itinerary-" + Guid.NewGuid().ToString("N"));
            _appData = Path.Combine(_root, "config");
            _installFolder = Path.Combine(_root, "install");
            // The trailing separator matters, because SmartpointPluginLocations appends the file
            // name to this string directly.
            _swdir = Path.Combine(_root, "sw") + Path.DirectorySeparatorChar;
            _cachedPlugins = Path.Combine(_appData, "Travelport", "Smartpoint", "CachedPlugins.xml");

            Directory.CreateDirectory(_installFolder);
            Directory.CreateDirectory(_swdir);
            Directory.CreateDirectory(Path.GetDirectoryName(_cachedPlugins));
            Directory.CreateDirectory(DflFolder);
            foreach (string name in new[] { "RCLS.TXT", "RAPT.TXT", "PlatingCarriers.xml", DflFile })
            {
                // Each file holds its own name, so a later read proves which file ended up where.
                File.WriteAllText(Path.Combine(_installFolder, name), name);
            }
            // The first test expects Install to replace PLACEHOLDER_TEXT with the install folder
            // in the copy written to each PluginLocations folder.
            File.WriteAllText(Path.Combine(_installFolder, PluginXml), "<Plugin Path=\"PLACEHOLDER_TEXT\" />");
            File.WriteAllText(_cachedPlugins, "<Plugins />");

            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
            // DirsClass throws a COMException when LOCATIONMGR_SWDIR is unset, so it is set here.
            // The other four folders then read as empty.
            Environment.SetEnvironmentVariable("LOCATIONMGR_SWDIR", _swdir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            // DflFolder lies outside _root, so the moved DFL file is removed by name.
            File.Delete(Path.Combine(DflFolder, DflFile));
            Directory.Delete(_root, true);
        }

        /// <summary>Writes SmartpointFolder.txt and makes the PluginLocations folder of the path it names.</summary>
        string SmartpointPluginLocations(string smartpointFolderText, string folder)
        {
            File.WriteAllText(_swdir + "SmartpointFolder.txt", smartpointFolderText);
            string pluginLocations = Path.Combine(folder, "PluginLocations");
            Directory.CreateDirectory(pluginLocations);
            return pluginLocations;
        }

        /// <summary>SmartpointFolder.txt naming an existing executable, and the per-user Core folder.</summary>
        string[] BothPluginLocations()
        {
            string appFolder = Path.Combine(_root, "app");
            Directory.CreateDirectory(appFolder);
            string exe = Path.Combine(appFolder, "Smartpoint.exe");
            File.WriteAllText(exe, "");
            string corePluginLocations = Path.Combine(_appData, "Travelport", "Smartpoint", "Core", "PluginLocations");
            Directory.CreateDirectory(corePluginLocations);
            // The first text is an executable path followed by an argument, and Install is
            // expected to reach the PluginLocations folder beside that executable. The folder-only
            // form is covered by the third test.
            return new[] { SmartpointPluginLocations(exe + " -x", appFolder), corePluginLocations };
        }

        [Fact]
        public void Install_MovesTheFilesAndRegistersThePluginInBothPluginLocations()
        {
            string[] pluginLocations = BothPluginLocations();

            new InstallerHelper().Install(_installFolder);

            foreach (string name in new[] { "RCLS.TXT", "RAPT.TXT", "PlatingCarriers.xml" })
            {
                Assert.Equal(name, File.ReadAllText(Path.Combine(_appData, "RenmeNo", "Itinerary", name)));
                Assert.False(File.Exists(Path.Combine(_installFolder, name)));
            }
            Assert.Equal(DflFile, File.ReadAllText(Path.Combine(DflFolder, DflFile)));
            Assert.False(File.Exists(Path.Combine(_installFolder, DflFile)));
            foreach (string folder in pluginLocations)
            {
                Assert.Equal("<Plugin Path=\"" + _installFolder + "\" />", File.ReadAllText(Path.Combine(folder, PluginXml)));
            }
            Assert.False(File.Exists(Path.Combine(_installFolder, PluginXml)));
            Assert.False(File.Exists(_cachedPlugins));
        }

        [Fact]
        public void UnInstall_RemovesBothPluginXmlsAndTheCache()
        {
            string[] pluginLocations = BothPluginLocations();
            new InstallerHelper().Install(_installFolder);
            // Install deleted the cache, so it is written again to make UnInstall's deletion
            // observable.
            File.WriteAllText(_cachedPlugins, "<Plugins />");

            new InstallerHelper().UnInstall();

            foreach (string folder in pluginLocations)
            {
                Assert.False(File.Exists(Path.Combine(folder, PluginXml)));
            }
            Assert.False(File.Exists(_cachedPlugins));
        }

        [Fact]
        public void Install_WithAFolderInSmartpointFolderTxt_ReachesThatFoldersPluginLocations()
        {
            string folder = Path.Combine(_root, "smartpoint");
            string pluginLocations = SmartpointPluginLocations(folder, folder);

            new InstallerHelper().Install(_installFolder);

            Assert.True(File.Exists(Path.Combine(pluginLocations, PluginXml)));
        }

        [Fact]
        public void Install_WithNoPluginLocations_KeepsTheSourceXmlAndTheCache()
        {
            // No SmartpointFolder.txt and no Core folder exist here, so no PluginLocations folder
            // is found.
            new InstallerHelper().Install(_installFolder);

            Assert.True(File.Exists(Path.Combine(_installFolder, PluginXml)));
            Assert.True(File.Exists(_cachedPlugins));
        }
    }
}
