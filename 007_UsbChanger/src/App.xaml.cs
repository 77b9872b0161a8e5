/*
 * Checks at startup whether the process holds the Administrator role and, if not, only shows a
 * warning; the application keeps running either way.
 */
using System.Windows;
using System.Security.Principal;
namespace UsbChanger
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            bool isAdmin;
            // The identity is disposed as soon as the role check is done, and only the boolean
            // result leaves the block.
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            if (!isAdmin)
            {
                MessageBox.Show("Programma non avviato come Amministratore alcune funzioni potrebbero non funzionare\nChiudere il programma e avviarlo con diritti elevati.", "Programma non amministratore", MessageBoxButton.OK);
            }
        }
    }
}
