// Stand-in for the desktop's COM location manager (LOCATIONMGRLib), which is not to be had here:
// it reads the desktop's folders, when created, from the environment variables LOCATIONMGR_CURRENTUSERDIR,
// LOCATIONMGR_DATADIR, LOCATIONMGR_MACHINEDIR, LOCATIONMGR_SWDIR and LOCATIONMGR_WSTN.
using System;
using System.Runtime.InteropServices;

namespace LOCATIONMGRLib
{
    public class DirsClass
    {
        // REGDB_E_CLASSNOTREG, as COM reports a component that is not registered.
        const int ClassNotRegistered = unchecked((int)0x80040154);

        public DirsClass()
        {
            SWDIR = Environment.GetEnvironmentVariable("LOCATIONMGR_SWDIR");
            if (SWDIR == null)
            {
                throw new COMException("Class not registered", ClassNotRegistered);
            }
            CurrentUserDir = Setting("LOCATIONMGR_CURRENTUSERDIR");
            DATADIR = Setting("LOCATIONMGR_DATADIR");
            MachineDir = Setting("LOCATIONMGR_MACHINEDIR");
            WSTN = Setting("LOCATIONMGR_WSTN");
        }

        public string CurrentUserDir { get; }

        public string DATADIR { get; }

        public string MachineDir { get; }

        public string SWDIR { get; }

        public string WSTN { get; }

        static string Setting(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? string.Empty;
        }
    }
}
