/*
 * Shared constants: the message caption, the version file name and the alert severity levels.
 */
namespace QENetUpdate.Modelli
{
    public static class Costanti
    {
        public const string msgCaption = "Quaderno Elettronico DotNet Update";
        public const string fileVersion = "VERSION.PIX";

        public enum AlertLevel
        {
            Info,
            Warning,
            Error
        }

    }
}
