/*
 * Reports on and installs a Windows service named Usb_logic_Service. ControllaServizio maps the
 * controller's status onto three values. InstallaServizio copies the service executable and two
 * DLLs from the application's base folder into a folder under Program Files (x86), registers the
 * executable with InstallUtil, and then returns a fresh status from ControllaServizio.
 */
using System;
using System.ServiceProcess;
using System.Timers;
using System.IO;
using System.Diagnostics;

namespace UsbChanger.Classi
{
    public enum ServiceStatus
    {
        Running,
        Stopped,
        NotInstalled
    }
    static public class Service_Shared
    {
        /// <summary>
        /// Restituisce lo stato del servizio
        /// </summary>
        public static ServiceStatus ControllaServizio()
        {
            using ServiceController sc = new ServiceController("Usb_logic_Service");
            try
            {
                // Status throws InvalidOperationException when no such service exists, and the
                // catch turns that into NotInstalled; pending states count as the state they move
                // towards, and Paused counts as Stopped.
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        return ServiceStatus.Running;
                    case ServiceControllerStatus.Stopped:
                        return ServiceStatus.Stopped;
                    case ServiceControllerStatus.Paused:
                        return ServiceStatus.Stopped;
                    case ServiceControllerStatus.StopPending:
                        return ServiceStatus.Stopped;
                    case ServiceControllerStatus.StartPending:
                        return ServiceStatus.Running;
                    // Other states, such as PausePending or ContinuePending, go through this same
                    // throw and so are reported as NotInstalled.
                    default:
                        throw new InvalidOperationException();
                }
            }
            catch (InvalidOperationException)
            {
                return ServiceStatus.NotInstalled;
            }
        }
        public static ServiceStatus InstallaServizio()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\FozaUSB";
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            string source = "USB_ChangerService.exe";
            string lowLevelDll = "Util_USB_LowLevel.dll";
            string serializationDll = "Utility.Serialization.dll";
            string enviromentpath = AppDomain.CurrentDomain.BaseDirectory;

            // Each file is copied only when it is absent, so a copy already in the target folder
            // is left as it is.
            if (!System.IO.File.Exists(Path.Combine(folder, source))) System.IO.File.Copy(Path.Combine(enviromentpath, source), Path.Combine(folder, source));
            if (!System.IO.File.Exists(Path.Combine(folder, lowLevelDll))) System.IO.File.Copy(Path.Combine(enviromentpath, lowLevelDll), Path.Combine(folder,lowLevelDll));
            if (!System.IO.File.Exists(Path.Combine(folder, serializationDll))) System.IO.File.Copy(Path.Combine(enviromentpath, serializationDll), Path.Combine(folder, serializationDll));

            Process p = new Process();
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;

            p.StartInfo.FileName = "C:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe";
            p.StartInfo.Arguments = "\""+System.IO.Path.GetFullPath(Path.Combine(folder, source))+"\"";
            p.Start();


            // Output is read to the end before WaitForExit, so the child process cannot block on a
            // full output pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();

            return ControllaServizio();
        }
    }
}
