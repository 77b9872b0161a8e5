namespace AgendaSync.Properties {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca delle stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AgendaSync.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite mediante questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap alert_32 {
            get {
                object obj = ResourceManager.GetObject("alert_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap brush {
            get {
                object obj = ResourceManager.GetObject("brush", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap cercacall {
            get {
                object obj = ResourceManager.GetObject("cercacall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap conferma_32 {
            get {
                object obj = ResourceManager.GetObject("conferma_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap database {
            get {
                object obj = ResourceManager.GetObject("database", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap delete {
            get {
                object obj = ResourceManager.GetObject("delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap directory {
            get {
                object obj = ResourceManager.GetObject("directory", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap duplicati_30 {
            get {
                object obj = ResourceManager.GetObject("duplicati-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap errore_32 {
            get {
                object obj = ResourceManager.GetObject("errore_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap gmail {
            get {
                object obj = ResourceManager.GetObject("gmail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap google_contacts {
            get {
                object obj = ResourceManager.GetObject("google-contacts", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_admin {
            get {
                object obj = ResourceManager.GetObject("ic_admin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_calendar {
            get {
                object obj = ResourceManager.GetObject("ic_calendar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_contact {
            get {
                object obj = ResourceManager.GetObject("ic_contact", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_contact1 {
            get {
                object obj = ResourceManager.GetObject("ic_contact1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_csv {
            get {
                object obj = ResourceManager.GetObject("ic_csv", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_csv1 {
            get {
                object obj = ResourceManager.GetObject("ic_csv1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_delcal {
            get {
                object obj = ResourceManager.GetObject("ic_delcal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_resetcalendari {
            get {
                object obj = ResourceManager.GetObject("ic_resetcalendari", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_resetcalendari1 {
            get {
                object obj = ResourceManager.GetObject("ic_resetcalendari1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_resettacal {
            get {
                object obj = ResourceManager.GetObject("ic_resettacal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_riduci {
            get {
                object obj = ResourceManager.GetObject("ic_riduci", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_riduci1 {
            get {
                object obj = ResourceManager.GetObject("ic_riduci1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_setting {
            get {
                object obj = ResourceManager.GetObject("ic_setting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_start {
            get {
                object obj = ResourceManager.GetObject("ic_start", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ic_stop {
            get {
                object obj = ResourceManager.GetObject("ic_stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap iconfinder_free_06_463021 {
            get {
                object obj = ResourceManager.GetObject("iconfinder_free-06_463021", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_calendario_10_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-calendario-10-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_centrale_elettrica_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-centrale-elettrica-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_contacts_48 {
            get {
                object obj = ResourceManager.GetObject("icons8-contacts-48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_copy_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-copy-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_delete_from_cloud_48 {
            get {
                object obj = ResourceManager.GetObject("icons8-delete-from-cloud-48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_edit_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-edit-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_elimina_dal_cloud_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-elimina-dal-cloud-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_file_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-file-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_people_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-people-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_repeat_48 {
            get {
                object obj = ResourceManager.GetObject("icons8-repeat-48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_rimuovi_chiave_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-rimuovi-chiave-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_save_all_48 {
            get {
                object obj = ResourceManager.GetObject("icons8-save-all-48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_tls_48 {
            get {
                object obj = ResourceManager.GetObject("icons8-tls-48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_trash_can_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-trash-can-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap icons8_user_folder_30 {
            get {
                object obj = ResourceManager.GetObject("icons8-user-folder-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap info_32 {
            get {
                object obj = ResourceManager.GetObject("info_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap lista_elimina_30 {
            get {
                object obj = ResourceManager.GetObject("lista-elimina-30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LogoInstaller {
            get {
                object obj = ResourceManager.GetObject("LogoInstaller", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap nnuovo {
            get {
                object obj = ResourceManager.GetObject("nnuovo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap nuovocalen {
            get {
                object obj = ResourceManager.GetObject("nuovocalen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap nuovocall {
            get {
                object obj = ResourceManager.GetObject("nuovocall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Cerca una risorsa bitmap di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap plus {
            get {
                object obj = ResourceManager.GetObject("plus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
