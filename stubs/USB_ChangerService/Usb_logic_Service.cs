// Stand-in for the Windows service program USB_ChangerService.exe, which is not among these
// sources: 007 UsbChanger copies it with Util_USB_LowLevel.dll and Utility.Serialization.dll and
// registers it with InstallUtil (Service_Shared.InstallaServizio). It is only a ServiceBase named
// Usb_logic_Service with its installer, so the install job and the state query have a service;
// it does not apply the letters saved in Conf.xml. Windows services don't run on this machine.
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace USB_ChangerService
{
    public class Usb_logic_Service : ServiceBase
    {
        public Usb_logic_Service()
        {
            ServiceName = "Usb_logic_Service";
        }

        static void Main()
        {
            ServiceBase.Run(new Usb_logic_Service());
        }
    }

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = "Usb_logic_Service", StartType = ServiceStartMode.Automatic });
        }
    }
}
