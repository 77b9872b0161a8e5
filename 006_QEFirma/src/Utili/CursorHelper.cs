using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QEFirma.Utili
{
    public static class CursorHelper
    {
        /// <summary>
        /// Draws the element at its own size into a cursor whose hot spot is its top-left
        /// corner, where the editor places what the click adds.
        /// </summary>
        public static Cursor CreateCursor(UIElement element)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            int w = Math.Max(1, (int)Math.Ceiling(element.DesiredSize.Width));
            int h = Math.Max(1, (int)Math.Ceiling(element.DesiredSize.Height));
            RenderTargetBitmap rtb = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(element);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            MemoryStream png = new MemoryStream();
            encoder.Save(png);

            // A .cur file holding one PNG image: header, one directory entry, then the image.
            MemoryStream cur = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(cur);
            bw.Write((short)0);
            bw.Write((short)2);
            bw.Write((short)1);
            bw.Write((byte)(w >= 256 ? 0 : w));
            bw.Write((byte)(h >= 256 ? 0 : h));
            bw.Write((byte)0);
            bw.Write((byte)0);
            bw.Write((short)0);
            bw.Write((short)0);
            bw.Write((int)png.Length);
            bw.Write(22);
            bw.Write(png.ToArray());
            bw.Flush();
            cur.Position = 0;
            return new Cursor(cur);
        }
    }
}
