/*
 * Reads five directory settings from the COM class LOCATIONMGRLib.DirsClass, which lives in an
 * interop assembly loaded from a path given at run time rather than referenced. The constructor
 * loads that assembly, creates the class by name, reads each property through reflection and
 * stores it as a string in a read-only field. The public properties only return those cached
 * strings, so they never change after construction.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RenmeNo.Itinerary.InstallerLibrary
{
    public class FocalpointPathnames
    {
        /// <summary>
        /// Wraps a COMException raised while creating the class, and keeps the original as
        /// InnerException.
        /// </summary>
        [Serializable]
        public class GalileoDesktopNotInstalledException : Exception
        {
            public GalileoDesktopNotInstalledException(string message, Exception innerException)
                : base(message, innerException)
            {

            }
        }

         readonly string _currentUserDir;
         readonly string _datadir ;
         readonly  string _machineDir ;
         readonly  string _swdir;
         readonly  string _wstn;



        public FocalpointPathnames(string locationManagerPathname)
        {
            // Only instance creation sits inside the try, so a failure to load the assembly or to
            // read a property surfaces as its own exception type.
            Assembly assemblyInterop = Assembly.LoadFrom(locationManagerPathname);

            object locationManagerObject = null;
            try
            {
                locationManagerObject = assemblyInterop.CreateInstance("LOCATIONMGRLib.DirsClass");
            }
            catch (COMException ex)
            {
                throw new GalileoDesktopNotInstalledException("Galileo Desktop not installed", ex);
            }

            _currentUserDir = locationManagerObject.GetType().GetProperty("CurrentUserDir").GetValue(locationManagerObject, null).ToString();
            _datadir = locationManagerObject.GetType().GetProperty("DATADIR").GetValue(locationManagerObject, null).ToString();
            _machineDir = locationManagerObject.GetType().GetProperty("MachineDir").GetValue(locationManagerObject, null).ToString();
            _swdir = locationManagerObject.GetType().GetProperty("SWDIR").GetValue(locationManagerObject, null).ToString();
            _wstn = locationManagerObject.GetType().GetProperty("WSTN").GetValue(locationManagerObject, null).ToString();
        }

        public string CurrentUserDir => _currentUserDir;

        public string DATADIR => _datadir;

        public string MachineDir => _machineDir;

        public string SWDIR => _swdir;

        public string WSTN => _wstn;
    }
}
