/*
 * Installs and removes the plugin's files. Install records the source folder and finds two
 * candidate plugin-location folders: one from a path stored in a text file under SWDIR, and one
 * fixed under roaming ApplicationData. It moves three data files into a per-user folder, copies
 * the .dfl file into common program files, then copies the plugin XML into each existing plugin
 * folder with its placeholder replaced. Sources are deleted from the installation folder after
 * copying, so a second Install against the same folder finds them gone and File.Copy throws.
 * UnInstall removes the XML from both folders and deletes the cached plugin list.
 */
using System;
using System.IO;

namespace RenmeNo.Itinerary.InstallerLibrary
{
    public class InstallerHelper
    {
        /// <summary>
        /// Set once by the constructor; FindSmartpointPath reads its SWDIR value.
        /// </summary>
        public FocalpointPathnames FocalpointPath
        {
            get;
            set;
        }

        /// <summary>
        /// Folder holding the files to install; set by Install. AddClassTextFile and InstallDFL do
        /// nothing while it is null or empty.
        /// </summary>
        public string InstallationPath
        {
            get;
            set;
        }

        readonly string PluginName = "RenmeNo.Itinerary";

        public InstallerHelper()
        {
            Init();

        }

        /// <summary>
        /// Writes the embedded interop assembly to a fresh temp file so FocalpointPathnames can
        /// load it by path; if that throws, the helper is never constructed.
        /// </summary>
        private void Init()
        {
            var pathname = Path.GetTempFileName();
            File.WriteAllBytes(pathname, InstalledResource.Interop_LOCATIONMGRLib);
            try
            {
                FocalpointPath = new FocalpointPathnames(pathname);
            }
            catch (FocalpointPathnames.GalileoDesktopNotInstalledException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the fixed folder under roaming ApplicationData if it exists, else the empty
        /// string; callers append \PluginLocations and test the result with Directory.Exists.
        /// </summary>
        string OtherSmartpointPath()
        {
            string smartPath = string.Empty;
            string dirPath = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData) + @"\Travelport\Smartpoint\Core";
            if (Directory.Exists(dirPath))
            {
                smartPath = dirPath;
            }

            return smartPath;
        }

        /// <summary>
        /// Reads SmartpointFolder.txt under SWDIR. SWDIR is concatenated without a separator, so it
        /// must end with one, e.g. "C:\Fp\" gives "C:\Fp\SmartpointFolder.txt". When the file is
        /// missing, the result is empty.
        /// </summary>
        string FindSmartpointPath()
        {
            string smartPath = string.Empty;
            try
            {
                string fullPath = FocalpointPath.SWDIR + @"SmartpointFolder.txt";
                if (File.Exists(fullPath))
                {
                    smartPath = GetStreamContent(fullPath, 1024);
                    // Keeps the text up to and including the last ".exe", dropping anything after
                    // it such as arguments or a trailing newline; e.g. "C:\App\Core.exe -x" gives
                    // "C:\App\Core.exe". Text with no ".exe" is kept whole.
                    int exeIndex = smartPath.LastIndexOf(".exe");
                    if (exeIndex >= 0)
                    {
                        smartPath = smartPath.Substring(0, exeIndex + 4);
                    }
                    // If the trimmed text names an existing file, its folder is returned, e.g.
                    // "C:\App\Core.exe" gives "C:\App"; otherwise the text is returned as read.
                    FileInfo fi = new FileInfo(smartPath);
                    if (fi.Exists == true)
                    {
                        smartPath = fi.Directory.FullName;
                    }
                }
            }
            catch (Exception ex1)
            {
                throw ex1;
            }

            return smartPath;
        }

        /// <summary>
        /// Returns the whole file as one string; the using block disposes the reader even if
        /// ReadToEnd throws.
        /// </summary>
        string GetStreamContent(string FilePath, int MAX_STR_LEN)
        {
            string content = string.Empty;
            using (StreamReader reader = new System.IO.StreamReader(FilePath))
            {
                content = reader.ReadToEnd();
                reader.Close();
            }
            return content;
        }

        /// <summary>
        /// Moves RCLS.TXT, RAPT.TXT and PlatingCarriers.xml into the per-user folder, overwriting
        /// older copies. Each source is deleted right after its own copy, so a missing source stops
        /// the method at its File.Copy and leaves the later files untouched.
        /// </summary>
        public void AddClassTextFile()
        {
            if (!string.IsNullOrEmpty(InstallationPath))
            {
                var userPath = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData) + @"\RenmeNo\Itinerary";
                if (!Directory.Exists(userPath))
                {
                    Directory.CreateDirectory(userPath);
                }
                if (Directory.Exists(userPath))
                {
                    File.Copy(Path.Combine(InstallationPath, "RCLS.TXT"),
                                Path.Combine(userPath, "RCLS.TXT"), true);
                    FileInfo fileinfo1 = new FileInfo(Path.Combine(InstallationPath, "RCLS.TXT"));
                    // Clearing the read-only flag first lets Delete succeed on a read-only source.
                    fileinfo1.IsReadOnly = false;
                    fileinfo1.Delete();


                    File.Copy(Path.Combine(InstallationPath, "RAPT.TXT"),
                                Path.Combine(userPath, "RAPT.TXT"), true);
                    FileInfo fileinfo2 = new FileInfo(Path.Combine(InstallationPath, "RAPT.TXT"));
                    fileinfo2.IsReadOnly = false;
                    fileinfo2.Delete();

                    File.Copy(Path.Combine(InstallationPath, "PlatingCarriers.xml"),
                                Path.Combine(userPath, "PlatingCarriers.xml"), true);
                    FileInfo fileinfo3 = new FileInfo(Path.Combine(InstallationPath, "PlatingCarriers.xml"));
                    fileinfo3.IsReadOnly = false;
                    fileinfo3.Delete();
                }
            }
        }

        public void Install(string FilePath)
        {
            // Must be set before AddClassTextFile and InstallDFL, which read it and skip their
            // work when it is empty.
            InstallationPath = FilePath;

            string smartPath = FindSmartpointPath();
            string otherPath = OtherSmartpointPath();

            // smartPath may be empty; Path.Combine("", "PluginLocations") gives the relative
            // "PluginLocations", which Directory.Exists resolves against the current directory.
            string appDataSmartPluginLocationpath = Path.Combine(smartPath, "PluginLocations");
            string appDataOtherPluginLocationpath = otherPath + @"\PluginLocations";

            AddClassTextFile();
            InstallDFL();

            if (Directory.Exists(appDataSmartPluginLocationpath))
            {
                // The XML is copied first and then rewritten in place: every PLACEHOLDER_TEXT
                // becomes InstallationPath, e.g. "C:\Plug".
                File.Copy(Path.Combine(InstallationPath, string.Format("{0}.xml", PluginName)),
                            Path.Combine(appDataSmartPluginLocationpath, string.Format("{0}.xml", PluginName)), true);

                string strContent = GetStreamContent(Path.Combine(appDataSmartPluginLocationpath, string.Format("{0}.xml", PluginName)), 1024);

                try
                {
                    strContent = strContent.Replace("PLACEHOLDER_TEXT", InstallationPath);

                    StreamWriter sw = new StreamWriter(Path.Combine(appDataSmartPluginLocationpath, string.Format("{0}.xml", PluginName)));
                    sw.Write(strContent);
                    sw.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // Both folders can receive the XML; the source is still present here because it is
            // deleted only after both copies.
            if (Directory.Exists(appDataOtherPluginLocationpath))
            {
                File.Copy(Path.Combine(InstallationPath, string.Format("{0}.xml", PluginName)),
                            Path.Combine(appDataOtherPluginLocationpath, string.Format("{0}.xml", PluginName)), true);

                string strContent = GetStreamContent(Path.Combine(appDataOtherPluginLocationpath, string.Format("{0}.xml", PluginName)), 1024);
                try
                {
                    strContent = strContent.Replace("PLACEHOLDER_TEXT", InstallationPath);

                    StreamWriter sw = new StreamWriter(Path.Combine(appDataOtherPluginLocationpath, string.Format("{0}.xml", PluginName)));
                    sw.Write(strContent);
                    sw.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // The source XML and the cached plugin list are removed only if at least one folder
            // exists; with neither, the XML stays in the installation folder.
            if(Directory.Exists(appDataSmartPluginLocationpath) || Directory.Exists(appDataOtherPluginLocationpath))
            {
                FileInfo fileinfo1 = new FileInfo(Path.Combine(InstallationPath, string.Format("{0}.xml", PluginName)));
                fileinfo1.IsReadOnly = false;
                fileinfo1.Delete();
                

                string cachedPluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Travelport", "Smartpoint", "CachedPlugins.xml");

                if (File.Exists(cachedPluginPath))
                {
                    FileInfo fileinfo = new FileInfo(cachedPluginPath);
                    fileinfo.IsReadOnly = false;
                    fileinfo.Delete();
                }
            }
        }

        /// <summary>
        /// Copies ETicketRetrieval_10.dfl only when the destination has no copy yet, so an existing
        /// one is kept; the source is deleted either way.
        /// </summary>
        public void InstallDFL()
        {
            if (!string.IsNullOrEmpty(InstallationPath))
            {
                string fileName = "ETicketRetrieval_10.dfl";
                // A backslash is appended to the common folder before Combine. The DFL folder must
                // already exist, because File.Copy does not create folders.
                string dflpath = System.IO.Path.Combine((Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\"), @"Galileo International Shared\UtaDAA\DFL\");
                string destfile = System.IO.Path.Combine(dflpath, fileName);
                string sourcePath = System.IO.Path.Combine(InstallationPath, fileName);
                FileInfo fileinfo = new FileInfo(sourcePath);
                if (File.Exists(destfile) == false)
                {
                    File.Copy(sourcePath, destfile, false);
                }

                fileinfo.IsReadOnly = false;
                fileinfo.Delete();
            }
        }


        /// <summary>
        /// Resolves the same two folders as Install, deletes the plugin XML from each that has it,
        /// then deletes the cached plugin list. The per-user data files and the DFL copy stay in
        /// place.
        /// </summary>
        public void UnInstall()
        {
            string smartPath = FindSmartpointPath();
            string otherPath = OtherSmartpointPath();

            string appDataSmartPluginLocationpath = Path.Combine(smartPath, "PluginLocations");
            string appDataOtherPluginLocationpath = otherPath +  @"\PluginLocations";


            if (Directory.Exists(appDataSmartPluginLocationpath))
            {
                FileInfo fileinfo = new FileInfo(Path.Combine(appDataSmartPluginLocationpath, string.Format("{0}.xml", PluginName)));
                if (fileinfo.Exists)
                {
                    fileinfo.IsReadOnly = false;
                    fileinfo.Delete();
                }
            }

            if (Directory.Exists(appDataOtherPluginLocationpath))
            {
                FileInfo fileinfo = new FileInfo(Path.Combine(appDataOtherPluginLocationpath, string.Format("{0}.xml", PluginName)));
                if (fileinfo.Exists)
                {
                    fileinfo.IsReadOnly = false;
                    fileinfo.Delete();
                }
            }

           

            string cachedPluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Travelport", "Smartpoint", "CachedPlugins.xml");

            if (File.Exists(cachedPluginPath))
            {
                FileInfo fileinfo = new FileInfo(cachedPluginPath);
                fileinfo.IsReadOnly = false;
                fileinfo.Delete();
            }
        }
    }
}
