/*
 * Loads an assembly from the given path, creates a directory object from it by type name, and
 * reads five named properties from that object through reflection, all inside the constructor.
 * Each value is converted to a string and cached in a field, and the properties hand back these
 * cached strings. A COMException raised while creating the object is rethrown as the nested
 * exception type.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RenmeNo.Itinerary.InvokeApp
{
    public class FocalpointPathnames
    {
        /// <summary>
        /// These fields are set only in the constructor and never change afterwards, so later
        /// changes in the source object are not seen.
        /// </summary>
        private string _currentUserDir;
        private string _datadir;
        private string _machineDir;
        private string _swdir;
        private string _wstn;

        /// <summary>
        /// Initializes a new instance of <see cref="FocalpointPathnames"/>.
        /// </summary>
        /// <param name="locationManagerPathname">The path for <b>LOCATIONMGR.DLL</b>.</param>
        public FocalpointPathnames(string locationManagerPathname)
        {
            
            Assembly assembly = Assembly.LoadFrom(locationManagerPathname);

            object directoryObject = null;

            // Only a COMException thrown during creation is translated here; any other exception
            // passes through unchanged.
            try
            {
                directoryObject = assembly.CreateInstance("LOCATIONMGRLib.DirsClass");
            }
            catch (COMException cfe)
            {
                throw new GalileoDesktopNotInstalledException("Galileo Desktop not installed", cfe);
            }

            // Each property is found by name at run time, and ToString stores its text rather than
            // the original value.
            _currentUserDir = directoryObject.GetType().GetProperty("CurrentUserDir").GetValue(directoryObject, null).ToString();
            _datadir = directoryObject.GetType().GetProperty("DATADIR").GetValue(directoryObject, null).ToString();         
            _machineDir = directoryObject.GetType().GetProperty("MachineDir").GetValue(directoryObject, null).ToString();
            _swdir = directoryObject.GetType().GetProperty("SWDIR").GetValue(directoryObject, null).ToString();
            _wstn = directoryObject.GetType().GetProperty("WSTN").GetValue(directoryObject, null).ToString();
        }

        public string CurrentUserDir
        {
            get
            {
                return _currentUserDir;
            }
        }

        public string DATADIR
        {
            get
            {
                return _datadir;
            }
        }

        public string MachineDir
        {
            get
            {
                return _machineDir;
            }
        }

        public string SWDIR
        {
            get
            {
                return _swdir;
            }
        }

        public string WSTN
        {
            get
            {
                return _wstn;
            }
        }

        /// <summary>
        /// Carries the original COMException as its inner exception, so callers can still inspect
        /// the underlying COM error.
        /// </summary>
        public class GalileoDesktopNotInstalledException : Exception  
        {
            public GalileoDesktopNotInstalledException(string message, Exception innerException)
                : base(message, innerException)
            {

            }
        }
    }
}
