/*
 * Lets the user edit one row of the Utenti table in the shared DataSetConfig. The row's fields are
 * bound to the controls through utentiBindingSource, and the medico, studio, calendar and group
 * combos get their choices from the DataSetConfigQuaderno tables. The constructor rebinds
 * everything to the data sets passed in and then picks the row: a new one, an existing one at
 * indice, or a copy of the row at indice. The field utente holds that row. Load and the search
 * buttons fill the calendar and group tables from the Google account typed in txtGmail, and other
 * buttons create or delete calendars and contact groups on that account. Salva checks that no
 * account clashes with another, then writes the whole data set to Program.fileConfig. Annulla
 * reloads that file, which throws away edits made since the last save.
 */
using AgendaSync.Utili;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1;
using Google.Apis.PeopleService.v1.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AgendaSync
{
    public partial class FormUtente : Form
    {
        /// <summary>
        /// Mode flags from the constructor. When nuovo is true, the list reloads also skip
        /// reselecting a stored idcalendario or idgruppo.
        /// </summary>
        private bool nuovo;
        private bool modifica;
        private bool duplica;

        /// <summary>
        /// Position in Utenti of the row to edit (modifica) or to copy (duplica).
        /// </summary>
        private int indice;

        /// <summary>
        /// The row being edited. Only the three mode branches of the constructor set it, and
        /// FormUtente_Load reads it, so one of nuovo, modifica or duplica must be true.
        /// </summary>
        private DataSetConfig.UtentiRow utente;
        /// <summary>
        /// Choices for cmbMapSede: an empty entry first, then the distinct NomeSede values from
        /// MapStudi.
        /// </summary>
        private string[] listaMapStudi;

        /// <summary>
        /// Keeps the data sets created by InitializeComponent and leaves utente unset.
        /// </summary>
        public FormUtente()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent binds the controls to the data sets it creates itself. That is why
        /// every DataSource is pointed at the passed instances before a row is chosen. The mode
        /// branches need this order, because they move utentiBindingSource, which must already show
        /// the passed Utenti table.
        /// </summary>
        public FormUtente(DataSetConfig dataSetConfig, DataSetConfigQuaderno dataSetConfigQuaderno, bool nuovo = false, bool modifica = false, bool duplica = false, int indice = 0)
        {
            InitializeComponent();
            this.dataSetConfig = dataSetConfig;
            dataSetConfigQuaderno1 = dataSetConfigQuaderno;

            cmbMedico.DataSource = dataSetConfigQuaderno1.AGENDAMEDICI;
            cmbStudio.DataSource = dataSetConfigQuaderno1.AGENDASTUDI;
            AggiornoListaMapStudi();
            calendariBindingSource.DataSource = dataSetConfigQuaderno1.Calendari;
            bindingSourceGruppi.DataSource = dataSetConfigQuaderno1.Gruppi;
            utentiBindingSource.DataSource = dataSetConfig.Utenti;

            this.nuovo = nuovo;
            this.modifica = modifica;
            this.duplica = duplica;
            this.indice = indice;

            // The flags are checked in order, so if more than one is true, only the first one
            // counts.
            if (nuovo)
            {
                NuovoUtente();
            }
            else if (modifica)
            {
                // Makes the row at indice current, so the bound controls show it, before the row
                // is read back from Current.
                utentiBindingSource.Position = indice;

                utente = (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;

                // Typed row getters throw on DBNull. Turning null flags into false lets the
                // bindings and the checks in BtnSalva_Click read them.
                utente.espfornitori = (utente.IsespfornitoriNull() ? false : utente.espfornitori);
                utente.esporta = (utente.IsesportaNull() ? false : utente.esporta);
                utente.esppazienti = (utente.IsesppazientiNull() ? false : utente.esppazienti);
                utente.esprubrica = (utente.IsesprubricaNull() ? false : utente.esprubrica);
                utente.altrasede = (utente.IsaltrasedeNull() ? false : utente.altrasede);

                // A null counter starts at 0.
                if (utente.IsappucalecountNull())
                {
                    utente.appucalecount = 0;
                }
            }
            else if (duplica)
            {
                DuplicaUtente();
            }
        }

        /// <summary>
        /// Google is queried only for sections that are switched on. The email used is the one
        /// already bound into txtGmail.
        /// </summary>
        private void FormUtente_Load(object sender, EventArgs e)
        {
            if ((!utente.IsattivoNull()) && (utente.attivo))
            {
                LeggoListaCalendari();
            }

            if ((!utente.IsesportaNull()) && (utente.esporta))
            {
                LeggoListaGruppi();
            }
        }

        /// <summary>
        /// Copies the row at indice into a new row. idgruppo and gruppo are not copied, so the copy
        /// starts with no contact group. Because idcalendario and attivo are copied, an active copy
        /// fails the calendar check in BtnSalva_Click until a different calendar is chosen.
        /// </summary>
        private void DuplicaUtente()
        {
            utente = dataSetConfig.Utenti.NewUtentiRow();
            utente.email = dataSetConfig.Utenti[indice].email;
            utente.idcalendario = dataSetConfig.Utenti[indice].idcalendario;
            utente.calendario = dataSetConfig.Utenti[indice].calendario;
            utente.medico = dataSetConfig.Utenti[indice].medico;
            utente.studio = dataSetConfig.Utenti[indice].studio;
            utente.iniziali = dataSetConfig.Utenti[indice].iniziali;
            utente.telefono = dataSetConfig.Utenti[indice].telefono;
            utente.attivo = dataSetConfig.Utenti[indice].attivo;
            // The copy starts checking for changes from now, not from the source row's date.
            utente.ultimosync = DateTime.Now;
            utente.espfornitori = (dataSetConfig.Utenti[indice].IsespfornitoriNull() ? false : dataSetConfig.Utenti[indice].espfornitori);
            utente.esporta = (dataSetConfig.Utenti[indice].IsesportaNull() ? false : dataSetConfig.Utenti[indice].esporta);
            utente.esppazienti = (dataSetConfig.Utenti[indice].IsesppazientiNull() ? false : dataSetConfig.Utenti[indice].esppazienti);
            utente.esprubrica = (dataSetConfig.Utenti[indice].IsesprubricaNull() ? false : dataSetConfig.Utenti[indice].esprubrica);
            utente.altrasede = (dataSetConfig.Utenti[indice].IsaltrasedeNull() ? false : dataSetConfig.Utenti[indice].altrasede);
            utente.nomesede = dataSetConfig.Utenti[indice].nomesede;

            // In an unsorted view the added row comes last, so MoveLast makes it the row the
            // controls edit.
            dataSetConfig.Utenti.AddUtentiRow(utente);
            utentiBindingSource.MoveLast();
        }

        /// <summary>
        /// Adds a blank account that is switched on, with default medico and studio codes and all
        /// contact exports off.
        /// </summary>
        private void NuovoUtente()
        {
            utente = dataSetConfig.Utenti.NewUtentiRow();
            utente.attivo = true;
            utente.medico = 1;
            utente.studio = 1;
            utente.ultimosync = DateTime.Now;
            utente.espfornitori = false;
            utente.esporta = false;
            utente.esppazienti = false;
            utente.esprubrica = false;
            utente.altrasede = false;

            dataSetConfig.Utenti.AddUtentiRow(utente);
            utentiBindingSource.MoveLast();
        }

        /// <summary>
        /// Works on the current binding row, not the field, so it saves whatever the controls show.
        /// </summary>
        private void BtnSalva_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                var utente = (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;

                // Stores the display titles of the chosen calendar and group next to their ids,
                // which the combos write through SelectedValue.
                if (calendariBindingSource.Current != null)
                {
                    var cal = (DataSetConfigQuaderno.CalendariRow)((DataRowView)calendariBindingSource.Current).Row;
                    utente.calendario = cal.Titolo;
                }

                if (bindingSourceGruppi.Current != null)
                {
                    var gru = (DataSetConfigQuaderno.GruppiRow)((DataRowView)bindingSourceGruppi.Current).Row;
                    utente.gruppo = gru.Titolo;
                }

                // The start date can be at most 1825 days back. A date 2000 days ago becomes now
                // minus 1825 days, a date 10 days ago is kept, and a null date becomes now minus
                // 1825 days.
                if (!utente.IsultimosyncNull())
                {
                    utente.ultimosync = DateTime.Compare(DateTime.Now.AddDays(-1825), utente.ultimosync) > 0 ? DateTime.Now.AddDays(-1825) : utente.ultimosync;
                }
                else
                {
                    utente.ultimosync = DateTime.Now.AddDays(-1825);
                }

                // Keeps medico and studio either both 0 or both nonzero. If medico is 0, studio is
                // cleared too; otherwise a studio of 0 clears medico.
                if (utente.medico == 0)
                {
                    utente.studio = 0;
                }
                else if (utente.studio == 0)
                {
                    utente.medico = 0;
                }

                // Pushes any pending control edits into the row before the checks read it.
                utentiBindingSource.EndEdit();
                if (!dataSetConfig.HasErrors)
                {
                    // The edited row is itself in the table, so the limit is more than 1 match.
                    // For example, this row and one other active row with the same idcalendario
                    // make 2, and the save is refused. The medico check is skipped for altrasede
                    // accounts. The group check only counts rows that also have the same email. A
                    // refused save leaves the form open with the row still in the table.
                    if ((utente.attivo) && (dataSetConfig.Utenti.Where(x => x.attivo && x.idcalendario == utente.idcalendario).Count() > 1))
                    {
                        MessageBox.Show("Attenzione!!!\n\nIl calendario scelto è già usato in altro account!\nNon è possibile utilizzarlo di nuovo,cambia le impostazioni.\n\nOperazione annullata", "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else if ((!utente.altrasede) && (utente.attivo) && (dataSetConfig.Utenti.Where(x => x.attivo && x.medico == utente.medico).Count() > 1))
                    {
                        MessageBox.Show("Attenzione!!!\n\nIl medico scelto è già usato in altro account!\nNon è possibile utilizzarlo di nuovo,cambia le impostazioni.\n\nOperazione annullata", "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else if ((utente.esporta) && (dataSetConfig.Utenti.Where(x => x.esporta && x.idgruppo == utente.idgruppo && x.email == utente.email).Count() > 1))
                    {
                        MessageBox.Show("Attenzione!!!\n\nIl gruppo scelto è già usato in altro account!\nNon è possibile esportare i contatti 2 volte sullo stesso gruppo.\n\nOperazione annullata", "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    else
                    {
                        // Writes every account, not just this one, then closes the form.
                        dataSetConfig.WriteXml(Program.fileConfig);
                        utentiBindingSource.ResetBindings(false);
                        Close();
                    }
                }
                else
                {
                    MessageBox.Show(GetErrors(), "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ee)
            {
                // Any exception in the block ends up here, including casts made while Current is
                // null, not only write failures.
                MessageBox.Show("Errore scrittura xml! " + ee.Message, "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Default;

        }

        /// <summary>
        /// Joins the RowError of each Utenti row that has errors, one per line. Errors in other
        /// tables of the data set add no text.
        /// </summary>
        private string GetErrors()
        {
            string ris = "";
            foreach (DataRow r in dataSetConfig.Utenti.Rows)
            {
                if (r.HasErrors)
                {
                    ris += r.RowError;
                    ris += Environment.NewLine;
                }
            }
            return ris;
        }

        /// <summary>
        /// Needs an email. On a Yes result, the new calendar's id goes into the current row and the
        /// combo. The combo is refreshed first so that id is already in the list.
        /// </summary>
        private void BtNuovoCal_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                FormNuovoCalendario frm = new FormNuovoCalendario(txtGmail.Text, dataSetConfigQuaderno1);
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    calendariBindingSource.ResetBindings(false);
                    var current = (DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row;
                    current.idcalendario = frm.newCalId;
                    cmbCalendari.SelectedValue = frm.newCalId;
                }
            }
        }

        private void BtCercaCal_Click(object sender, EventArgs e)
        {
            LeggoListaCalendari();
        }

        /// <summary>
        /// The table is cleared before anything else, so an empty email or a failed request leaves
        /// the calendar list empty.
        /// </summary>
        private void LeggoListaCalendari()
        {
            Cursor.Current = Cursors.WaitCursor;
            dataSetConfigQuaderno1.Calendari.Clear();

            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                try
                {
                    var service = Utili.Google.GetService(txtGmail.Text.Trim());
                    if (service != null)
                    {
                        var request = service.CalendarList.List();
                        // Asks for hidden calendars as well, so they can be picked too.
                        request.ShowHidden = true;
                        CalendarList calendarList = request.Execute();

                        if ((calendarList.Items != null) && (calendarList.Items.Count > 0))
                        {
                            foreach (CalendarListEntry item in calendarList.Items)
                            {
                                // Entries without a Summary are left out, because the combo shows
                                // the title.
                                if (!string.IsNullOrEmpty(item.Summary))
                                {
                                    dataSetConfigQuaderno1.Calendari.AddCalendariRow(item.Id, item.Summary);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Non sono presenti calendari sull'account google!");
                        }

                        // The refresh can move the combo's selection, so the stored idcalendario
                        // is selected again afterwards for rows that already existed.
                        calendariBindingSource.ResetBindings(false);
                        if (!nuovo)
                        {
                            cmbCalendari.SelectedValue = ((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).idcalendario;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore nel recupero calendari dall'account google: " + ex.Message);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Same steps as LeggoListaCalendari, but for contact groups through the People service.
        /// ResourceName becomes the Id and Name becomes the title.
        /// </summary>
        private void LeggoListaGruppi()
        {
            Cursor.Current = Cursors.WaitCursor;
            dataSetConfigQuaderno1.Gruppi.Clear();

            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                try
                {
                    var service = Utili.Google.GetPeopleService(txtGmail.Text.Trim());
                    if (service != null)
                    {
                        var elencoGruppi = service.ContactGroups.List().Execute();

                        if ((elencoGruppi.ContactGroups != null) && (elencoGruppi.ContactGroups.Count > 0))
                        {
                            foreach (ContactGroup item in elencoGruppi.ContactGroups)
                            {
                                if (!string.IsNullOrEmpty(item.Name))
                                {
                                    dataSetConfigQuaderno1.Gruppi.AddGruppiRow(item.ResourceName, item.Name);
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Show("Non sono presenti gruppi di contatti sull'account google!");
                        }

                        bindingSourceGruppi.ResetBindings(false);
                        // Reselection also needs a stored idgruppo, since the typed getter throws
                        // on null.
                        if ((!nuovo) && (!((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).IsidgruppoNull()))
                        {
                            cmbGruppi.SelectedValue = ((DataSetConfig.UtentiRow)((DataRowView)utentiBindingSource.Current).Row).idgruppo;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Errore nel recupero gruppi di contatti dall'account google: " + ex.Message);
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Deletes the selected calendar on the Google account only after a Yes, then refreshes the
        /// combo.
        /// </summary>
        private void BtCancellaCal_Click(object sender, EventArgs e)
        {
            if (cmbCalendari.SelectedValue != null)
            {
                if (MessageBox.Show($"Sei sicuro di voler cancellare il calendario {cmbCalendari.Text}, si ricorda che l'operazione non è reversibile!", "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        var service = Utili.Google.GetService(txtGmail.Text.Trim());
                        if (service != null)
                        {
                            // The id comes from the combo's SelectedValue, which is the calendar's
                            // Id.
                            string response = service.Calendars.Delete(cmbCalendari.SelectedValue.ToString()).Execute();
                            if (!string.IsNullOrEmpty(response))
                            {
                                MessageBox.Show(response, "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            // The deleted calendar leaves the local list too, so its id can no longer be chosen.
                            dataSetConfigQuaderno1.Calendari.Where(x => x["Id"].ToString() == cmbCalendari.SelectedValue.ToString()).ToList().ForEach(x => x.Delete());
                        }

                        // Runs even when no service was obtained, so the combo always shows the
                        // current table.
                        calendariBindingSource.ResetBindings(false);
                    }
                    catch (Exception ee)
                    {
                        MessageBox.Show("Errore! " + ee.Message, "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Index 0 in cmbStudio and cmbMedico must go together: picking the first studio also
        /// selects the first medico. The other handler then sees both at index 0 and changes
        /// nothing, so the two handlers do not loop. Together they give the same pairing that
        /// BtnSalva_Click enforces on the codes.
        /// </summary>
        private void cmbStudio_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((cmbStudio.SelectedIndex == 0) && (cmbMedico.SelectedIndex != 0) && (cmbMedico.Items.Count > 0))
            {
                cmbMedico.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The mirror of cmbStudio_SelectedIndexChanged: picking the first medico also selects the
        /// first studio.
        /// </summary>
        private void cmbMedico_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((cmbMedico.SelectedIndex == 0) && (cmbStudio.SelectedIndex != 0) && (cmbStudio.Items.Count > 0))
            {
                cmbStudio.SelectedIndex = 0;
            }
        }

        private void BtAggiornaGruppi_Click(object sender, EventArgs e)
        {
            LeggoListaGruppi();
        }

        /// <summary>
        /// Sets the new group on the field utente rather than on Current. When editing, both are
        /// the same row.
        /// </summary>
        private void BtNuovoGruppo_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtGmail.Text))
            {
                FormNuovoGruppo frm = new FormNuovoGruppo(txtGmail.Text, dataSetConfigQuaderno1);
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    bindingSourceGruppi.ResetBindings(false);
                    // Both id and title are set here, since BtnSalva_Click fills gruppo only from
                    // the binding's current row.
                    utente.idgruppo = frm.idNuovoGruppo;
                    utente.gruppo = frm.titoloNuovoGruppo;
                    cmbGruppi.SelectedValue = frm.idNuovoGruppo;
                }
            }
        }

        /// <summary>
        /// After a Yes, deletes the selected group on the account along with the contacts in it,
        /// then removes the group from the local list.
        /// </summary>
        private void BtCancellaGruppo_Click(object sender, EventArgs e)
        {
            if (cmbGruppi.SelectedValue != null)
            {
                if (MessageBox.Show($"Sei sicuro di voler cancellare il gruppo {cmbGruppi.Text} e tutti i suoi contatti? Si ricorda che l'operazione non è reversibile!", "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        var service = Utili.Google.GetPeopleService(txtGmail.Text.Trim());
                        if (service != null)
                        {
                            var request = service.ContactGroups.Delete(cmbGruppi.SelectedValue.ToString());
                            // Makes the delete request remove the group's contacts too, not only
                            // the group.
                            request.DeleteContacts = true;
                            var response = request.Execute();
                            // The deleted group leaves the local list too, so its id can no longer be chosen.
                            dataSetConfigQuaderno1.Gruppi.Where(x => x.Id == cmbGruppi.SelectedValue.ToString()).ToList().ForEach(x => x.Delete());
                        }
                        bindingSourceGruppi.ResetBindings(false);
                    }
                    catch (Exception ee)
                    {
                        MessageBox.Show("Errore! " + ee.Message, "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// The bound value also triggers this handler when it loads, so the header colour shows the
        /// stored state from the start.
        /// </summary>
        private void chkAttivo_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAttivo.Checked)
            {
                panelTopAppuntamenti.BackColor = Color.FromArgb(22, 169, 106);
            }
            else
            {
                panelTopAppuntamenti.BackColor = SystemColors.ControlDarkDark;
            }
        }

        /// <summary>
        /// Colours the contacts header the same way, by the esporta flag.
        /// </summary>
        private void chkEsporta_CheckedChanged(object sender, EventArgs e)
        {
            if (chkEsporta.Checked)
            {
                panelTopContatti.BackColor = Color.FromArgb(22, 169, 106);
            }
            else
            {
                panelTopContatti.BackColor = SystemColors.ControlDarkDark;
            }
        }

        /// <summary>
        /// Shows the selected group's Id as a tooltip.
        /// </summary>
        private void cmbGruppi_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((cmbGruppi.Items.Count > 0) && (cmbGruppi.SelectedValue != null))
            {
                toolTip1.SetToolTip(cmbGruppi, "ID: " + cmbGruppi.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// The Salva text turns white while the mouse is over or pressing the button, to stand out
        /// on its blue hover and press colours.
        /// </summary>
        private void BtnSalva_MouseDown(object sender, MouseEventArgs e)
        {
            BtnSalva.ForeColor = Color.White;
        }

        private void BtnSalva_MouseEnter(object sender, EventArgs e)
        {
            BtnSalva.ForeColor = Color.White;
        }

        /// <summary>
        /// Puts the Salva text back to its resting colour when the mouse leaves.
        /// </summary>
        private void BtnSalva_MouseLeave(object sender, EventArgs e)
        {
            BtnSalva.ForeColor = Color.FromArgb(60, 60, 60);
        }

        /// <summary>
        /// MapStudiSedi edits the same DataSetConfig, so after OK the choices only need rebuilding.
        /// </summary>
        private void btnNuovoMapSede_Click(object sender, EventArgs e)
        {
            MapStudiSedi frm = new MapStudiSedi(dataSetConfig);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                AggiornoListaMapStudi();
            }
        }

        /// <summary>
        /// NomeSede values A, B, A give ["", "A", "B"]; the empty entry stands for no mapping.
        /// </summary>
        private void AggiornoListaMapStudi()
        {
            listaMapStudi = new List<string>() { "" }.Concat(dataSetConfig.MapStudi.Select(x => x.NomeSede).Distinct()).ToArray();
            cmbMapSede.DataSource = listaMapStudi;

            // The old binding is removed first, because adding a second binding on SelectedItem
            // would throw. It binds without formatting, and edits reach the row as soon as the
            // selection changes.
            cmbMapSede.DataBindings.Clear();
            cmbMapSede.DataBindings.Add("SelectedItem", this.utentiBindingSource, "nomesede", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Undoes unsaved changes, including a row added by NuovoUtente or DuplicaUtente, by
        /// reading the file back before closing.
        /// </summary>
        private void BtnDefault_Click(object sender, EventArgs e)
        {
            RicaricoConfigurazioni();
            Close();
        }

        private void RicaricoConfigurazioni()
        {
            // If the file is missing, the in-memory data set, and any edits in it, stays as it is.
            if (System.IO.File.Exists(Program.fileConfig))
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Clear comes first so that ReadXml does not merge the file into the rows
                    // already there.
                    dataSetConfig.Clear();
                    dataSetConfig.ReadXml(Program.fileConfig);
                }
                catch (Exception ee)
                {
                    MessageBox.Show("Errore lettura file di configurazione! " + ee.Message, "Contoso Software S.R.L - Google Calendar Sync", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Cursor.Current = Cursors.Default;
            }
        }

    }


}
