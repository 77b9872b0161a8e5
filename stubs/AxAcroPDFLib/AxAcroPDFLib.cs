// Stand-in for the Windows Forms wrapper of Adobe Acrobat Reader's PDF ActiveX (AxAcroPDFLib).
// The reader is another program that this machine does not have: the control only writes the
// name of the file it was given.
using System.Drawing;
using System.Windows.Forms;

namespace AxAcroPDFLib
{
    public class AxAcroPDF : Control
    {
        public bool LoadFile(string fileName)
        {
            Text = fileName;
            Invalidate();
            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
        }
    }
}
