/*
 * Credentials that RichiedoAutorizzazioneApi serializes as the JSON body of its authorization
 * request.
 */
namespace CalbeVia.Modelli
{
    public class Autenticazione
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
