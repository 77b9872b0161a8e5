/*
 * Plain holder for a licence number, a server flag and two path strings.
 */
namespace QEFirma
{
    class Quaderno
    {
        internal int licenza;
        internal bool isServer = true;
        internal string pathLocale = "";
        internal string pathServer = "";
    }       

}
