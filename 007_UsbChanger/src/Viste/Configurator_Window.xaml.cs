/*
 * Lets the user pick a target drive letter for one disk and stores that choice in a shared list of
 * Drive entries keyed by disk signature. The constructor reads the signature and serial from the
 * disk's letter and preselects any letter already saved for that signature. Saving adds or updates
 * the entry, then serializes the whole list to Conf.xml in the service's folder. The window is its
 * own data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.IO;
using Util_USB_LowLevel.Classi;
using Util_USB_LowLevel;
using Utility.Serialization;
namespace UsbChanger.Viste
{
    /// <summary>
    /// Logica di interazione per Configurator_Window.xaml
    /// </summary>
    public partial class Configurator_Window : Window
    {
        /// <summary>
        /// Offers D through Z; IndexSelection is a position in this list.
        /// </summary>
        public List<String> Lettere { get; set; } = new List<string>{ "D","E" ,"F" ,"G" ,"H" ,"I" ,"J" ,"K" ,"L" ,"M" ,"N" ,"O" ,"P","Q" ,"R" ,"S" ,"T" ,"U","V" ,"W" ,"X" ,"Y" ,"Z" };
        public int IndexSelection { get; set; }
        public string SelectedLetter { get; set; }
        public string CalculatedSignature { get; set; }
        public string CalculatedSerialNubmer { get; set; }
        public ObservableCollection<Drive> Conf { get; set; }
        public System.IO.DriveInfo DiskToConf { get; set; }
        /// <summary>
        /// Conf is the caller's own collection, so entries added or changed here remain visible to
        /// the caller after the window closes.
        /// </summary>
        public Configurator_Window(ref ObservableCollection<Drive> Conf, System.IO.DriveInfo DiskToConf)
        {
            this.Conf = Conf;
            this.DiskToConf = DiskToConf;
            InitializeComponent();
            // Calcolo signature
            Dictionary<Util_USB_LowLevel.Drive_Win32Util.PropietàStiaticheDisco, string> FromWin32 = Util_USB_LowLevel.Drive_Win32Util.GetSignatureFromLetter(this.DiskToConf.Name.Replace("\\", ""));

            // A drive name such as "E:\" loses its backslash and becomes "E:" before the lookup.
            CalculatedSignature = FromWin32[Util_USB_LowLevel.Drive_Win32Util.PropietàStiaticheDisco.Signature];
            CalculatedSerialNubmer = FromWin32[Util_USB_LowLevel.Drive_Win32Util.PropietàStiaticheDisco.SerialNumber];
            if(  this.Conf.Where(x => x.Signature == CalculatedSignature).Count() > 0  )
            {
                // A saved "H:" becomes "H", and IndexOf then gives 4 in Lettere (D=0, E=1, F=2,
                // G=3, H=4), or -1 if the letter is not listed.
                SelectedLetter = this.Conf[this.Conf.IndexOf(this.Conf.Where(x => x.Signature == CalculatedSignature).First())].DesiredLetter.Replace(":","");
                IndexSelection = Lettere.IndexOf(SelectedLetter);
            }
            this.DataContext = this;
        }
        private void Ignora_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only on an explicit Yes, with No as the default button, and Conf
            // is left untouched.
            if( MessageBox.Show("Sei sicuro?", "Uscire?", MessageBoxButton.YesNo,MessageBoxImage.Exclamation,MessageBoxResult.No,MessageBoxOptions.DefaultDesktopOnly)== MessageBoxResult.Yes)
            {
                this.Close();
            }
        }
        private void Salva_Click(object sender, RoutedEventArgs e)
        {
            // The signature is read again at save time, but the check and the add and update
            // branches all use the value computed in the constructor, so they agree on the entry.
            Dictionary<Drive_Win32Util.PropietàStiaticheDisco, string> FromWin32= Util_USB_LowLevel.Drive_Win32Util.GetSignatureFromLetter(DiskToConf.Name.Replace("\\", ""));
            string currentLetter= Util_USB_LowLevel.Drive_Win32Util.GetLetterFromSignature(CalculatedSignature);
            // With no entry for this signature, a new one is added that records the volume label
            // and current drive name; otherwise only DesiredLetter changes. The colon is appended
            // back, so "H" is stored as "H:".
            if ( Conf.Where(x => x.Signature == CalculatedSignature).Count() == 0)
                Conf.Add(new Drive() { Handled_Drive = DiskToConf, Signature = CalculatedSignature, Serial= CalculatedSerialNubmer, DesiredLetter = SelectedLetter + ":", Label = DiskToConf.VolumeLabel, CurrentLetter = DiskToConf.Name });
            else
            {
                Conf[Conf.IndexOf(Conf.Where(x => x.Signature == CalculatedSignature).First())].DesiredLetter = SelectedLetter + ":";
            }
            // This folder is shared with InstallaServizio; the service files and Conf.xml sit side
            // by side.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\FozaUSB";
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            // The whole list is written, not just this entry, so the file mirrors Conf as it
            // stands.
            XML_Serialization_Utility.Serializza<Drive>(folder+@"\Conf.xml", Conf);
            this.Close();
        }
    }
}
