/*
 * Dispatches on the first argument to one library call and turns the outcome into the exit code: 0
 * when the command finishes, 1 after the usage text or when any exception escapes, with only the
 * exception's message written to standard error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RenmeNo.Itinerary.InstallerLibrary;
using RenmeNo.Itinerary.InvokeApp;
using RenmeNo.Itinerary.Plugin.Common;

namespace RenmeNo.Itinerary.Example
{
    /// <summary>
    /// Runs the three libraries as their callers do: a setup's custom action installs and uninstalls
    /// the plugin, the plugin and the app read the desktop's folders and find its window.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // With no arguments the command is empty, matches no branch and falls through to the
            // usage text.
            string command = args.Length > 0 ? args[0] : string.Empty;
            try
            {
                // Each branch also demands an exact argument count, so "install" without a folder,
                // or with extra arguments, prints the usage text instead.
                if (command == "install" && args.Length == 2)
                {
                    new InstallerHelper().Install(args[1]);
                }
                else if (command == "uninstall" && args.Length == 1)
                {
                    new InstallerHelper().UnInstall();
                }
                else if (command == "dirs" && args.Length == 2)
                {
                    var pathnames = new InvokeApp.FocalpointPathnames(args[1]);
                    // ToDataTable works on a sequence, so the single object is wrapped in a list.
                    // The table gets one column per property and a single row, which is read back
                    // at index 0.
                    DataTable table = new List<InvokeApp.FocalpointPathnames> { pathnames }.ToDataTable();
                    foreach (DataColumn column in table.Columns)
                    {
                        Console.WriteLine("{0} = {1}", column.ColumnName, table.Rows[0][column]);
                    }
                }
                else if (command == "window" && args.Length == 2)
                {
                    int handle = Win32Handling.FindWindow(null, args[1]);
                    // FindWindow reports no match as 0, so that value ends the command without
                    // touching any window.
                    if (handle == 0)
                    {
                        Console.WriteLine("No window has the title \"{0}\".", args[1]);
                    }
                    else
                    {
                        Console.WriteLine("Handle: {0}", handle);
                        Console.WriteLine("Text: {0}", Win32Handling.GetControlText(new IntPtr(handle)));
                        Console.WriteLine("SetForegroundWindow: {0}", Win32Handling.SetForegroundWindow(new IntPtr(handle)));
                    }
                }
                else
                {
                    Console.Error.WriteLine("usage: RenmeNo.Itinerary.Example.exe install FOLDER | uninstall | dirs INTEROP_DLL | window TITLE");
                    return 1;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
