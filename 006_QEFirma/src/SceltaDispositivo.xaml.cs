/*
 * Lets the user pick one device from the list passed in, pre-flagging the device named in
 * App.fileDispositivo. The constructor reads that file, binds the list to the grid and marks the
 * entry whose Modello matches the saved name. The confirm button stores the grid's selection in
 * dispositivoSel with DialogResult true; cancel closes without setting DialogResult.
 */
using CalbeVia.Modelli;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace QEFirma
{
    /// <summary>
    /// Interaction logic for SceltaDispositivo.xaml
    /// </summary>
    public partial class SceltaDispositivo : Window
    {
        /*******************************************************************************************/
        private string _dispositivo;
        /// <summary>
        /// Filled from the second line of the device file when that line exists; otherwise it stays
        /// empty.
        /// </summary>
        private string _guid;
        /// <summary>
        /// Read by the caller after a confirmed close. It is null when nothing, or something other
        /// than a Dispositivi, was selected.
        /// </summary>
        internal Dispositivi dispositivoSel;
        /*******************************************************************************************/
        //ANNULLA
        private void btnAnnulla_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /*******************************************************************************************/
        //OK
        private void btnConferma_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set to true before the selection is read.
            DialogResult = true;
            //
            dispositivoSel = gridLista.SelectedItem as Dispositivi;  
            //
            Close();
        }
        /*******************************************************************************************/
        public SceltaDispositivo(List<Dispositivi> lista)
        {
            //inizializzo
            InitializeComponent();
            //
            _dispositivo = _guid = "";
            //
            if (File.Exists(App.fileDispositivo))
            {
                //
                var rows = File.ReadAllLines(App.fileDispositivo);
                //
                _dispositivo = rows[0];
                // Only the first line is required; a one-line file leaves _guid empty.
                if (rows.Length > 1)
                {
                    _guid = rows[1];
                }
            }
            //
            try
            {
                //metto la lista dei device
                gridLista.ItemsSource = lista;
                //
                if (!string.IsNullOrEmpty(_dispositivo))
                {
                    //
                    File.AppendAllText(App.fileLog, "Dispositivo rilevato: " + _dispositivo + Environment.NewLine);
                    //
                    var sel = lista.Where(x => x.Modello.ToUpper().Trim()== _dispositivo.ToUpper().Trim()).FirstOrDefault();
                    //
                    if (sel != null)
                    {
                        // Only the first entry whose trimmed, upper-cased Modello equals the saved
                        // name is flagged. "wacom stu " matches "WACOM STU".
                        sel.Selezionato = true;
                    }
                }
            }
            catch(Exception ex) 
            {
                // Failures while filling or matching the list, such as a null Modello, are only
                // logged, and the window still opens with whatever was bound.
                File.AppendAllText(App.fileLog, ex.Message + Environment.NewLine);
            }
        }
            /*******************************************************************************************/

    }//****************************
}//*******************************
