// Stand-in for the signature pad SDK's control library (COM type library FLSIGCTLLib): the
// control that holds the captured signature, the signature itself and its rendering to an image.
// The pad is a device this machine does not have: the stand-in pen trace is one stroke drawn
// across the box, rendered for real with System.Drawing. Capture outcome: see FlSigCaptLib.cs.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace FLSIGCTLLib
{
    [Flags]
    public enum RBFlags
    {
        RenderOutputFilename = 0x1,
        RenderColor32BPP = 0x2,
        RenderBackgroundTransparent = 0x4,
        RenderEncodeData = 0x8
    }

    public class SigCtl
    {
        public SigObj Signature { get; set; }
    }

    public class SigObj
    {
        // Pen trace in units of the box (0..1), as the pad leaves it.
        private readonly PointF[] trace;

        public SigObj()
        {
            trace = new PointF[40];
            for (int i = 0; i < trace.Length; i++)
            {
                float x = i / (float)(trace.Length - 1);
                trace[i] = new PointF(x, 0.5f + 0.35f * (float)Math.Sin(x * 4 * Math.PI));
            }
        }

        /// <summary>
        /// Draws the signature into a width x height image and writes it to file. Colours are
        /// 0xRRGGBB; a negative padding means none; the image is always a PNG.
        /// </summary>
        public void RenderBitmap(String file, int width, int height, String mimeType, float inkWidth, uint inkColor, uint backgroundColor, int paddingX, int paddingY, RBFlags flags)
        {
            PixelFormat format = (flags & RBFlags.RenderColor32BPP) != 0 ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb;
            int padX = Math.Max(paddingX, 0);
            int padY = Math.Max(paddingY, 0);

            using (Bitmap bitmap = new Bitmap(width, height, format))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(Color.FromArgb(unchecked((int)(0xFF000000 | inkColor))), inkWidth))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear((flags & RBFlags.RenderBackgroundTransparent) != 0
                    ? Color.Transparent
                    : Color.FromArgb(unchecked((int)(0xFF000000 | backgroundColor))));

                PointF[] points = new PointF[trace.Length];
                for (int i = 0; i < trace.Length; i++)
                    points[i] = new PointF(padX + trace[i].X * (width - 1 - 2 * padX), padY + trace[i].Y * (height - 1 - 2 * padY));
                g.DrawLines(pen, points);

                bitmap.Save(file, ImageFormat.Png);
            }
        }
    }
}
