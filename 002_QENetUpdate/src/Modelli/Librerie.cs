namespace QENetUpdate.Modelli
{
    /// <summary>
    /// Modello di libreria
    /// </summary>
    public class Librerie
	{
		/// <summary>
		/// Identificativo della lib
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Titolo
		/// </summary>
		public string? Titolo { get; set; }
		/// <summary>
		/// Versione
		/// </summary>
		public string? Versione { get; set; }
		/// <summary>
		/// Indica se è un Framework
		/// </summary>
		public bool IsFramework { get; set; }
		/// <summary>
		/// Nome Assembly Gac
		/// </summary>
		public string? GacAssembly { get; set; }
		/// <summary>
		/// Chiave di registro di windows
		/// </summary>
		public string? ChiaveRegistro { get; set; }
		/// <summary>
		/// Indica se è valida
		/// </summary>
		public bool IsOk { get; set; }
	}
}
