/*
 * Document key that Pronto, Finito, Scarica and Annulla each post as a JSON body.
 */
namespace CalbeVia.Modelli
{
    public class Documento
    {
        public int Licenza { get; set; }
        public string Codpaz { get; set; }
        public string NomeFile { get; set; }
        public string HashMd5 { get; set; }
    }
}
