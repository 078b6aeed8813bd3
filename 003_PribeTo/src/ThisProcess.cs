/*
 * Restarts or closes the WPF application. ThisRestart asks the current Application to shut down
 * and then starts the program's own executable again from the resource assembly's location.
 */
using System.Diagnostics;
using System.Windows;

namespace PribeTo
{
    public class ThisProcess
    {
        public static void ThisRestart()
        {
            System.Windows.Application.Current.Shutdown();
            // Shutdown returns to the caller, so this start still runs and launches a new
            // instance.
            Process.Start(System.Windows.Application.ResourceAssembly.Location);
        }

        public static void ThisClose()
        {
            System.Windows.Application.Current.Shutdown();
        }
    }
}
