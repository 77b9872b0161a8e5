/*
 * Holds one page for display: its number, its image, and the ink drawn on it, both as UI elements
 * and as strokes.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Forms;
using CalbeVia.Modelli;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace QEFirma
{
    public class Anteprima
    {
        /*******************************************************************************************/
        public int Pagina { get; set; }
        public System.Windows.Media.ImageSource Immagine { get; set; }
        public System.Windows.UIElement[] InkElements { get; set; }
        /// <summary>
        /// The ink is kept in two forms, elements for display and strokes.
        /// </summary>
        public System.Windows.Ink.Stroke[] Strokes { get; set; }
        /*******************************************************************************************/
    }//**********************
}//***************************
