using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UsbChanger.Classi;
using UsbChanger.Viste;
using Util_USB_LowLevel.Classi;
using Utility.Serialization;
namespace UsbChanger
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Letters saved in Conf.xml; Configurator_Window edits this collection in place.
        /// </summary>
        private ObservableCollection<Drive> conf = new ObservableCollection<Drive>();
        public ObservableCollection<Drive> Conf { get { return conf; } }
        public List<DriveInfo> Dischi { get; set; }
        public ServiceStatus Stato { get; set; }
        public MainWindow()
        {
            InitializeComponent();
            // Same folder as Configurator_Window.Salva_Click and Service_Shared.InstallaServizio.
            string file = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\FozaUSB\\Conf.xml";
            if (File.Exists(file)) conf = XML_Serialization_Utility.Deserializza<Drive>(file, conf);
            Aggiorna();
        }
        /// <summary>
        /// Reads the drives and the service state again and rebinds the window.
        /// </summary>
        private void Aggiorna()
        {
            Dischi = DriveInfo.GetDrives().Where(x => x.IsReady).ToList();
            Stato = Service_Shared.ControllaServizio();
            this.DataContext = null;
            this.DataContext = this;
        }
        private void Installa_Click(object sender, RoutedEventArgs e)
        {
            Service_Shared.InstallaServizio();
            Aggiorna();
        }
        private void Configura_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ListaDischi.SelectedItem != null;
        }
        private void Configura_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new Configurator_Window(ref conf, (DriveInfo)ListaDischi.SelectedItem).ShowDialog();
            // Drive has no change notification: an updated DesiredLetter shows only after this.
            ListaConf.Items.Refresh();
        }
        private void Refresh_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Aggiorna();
        }
    }
}
