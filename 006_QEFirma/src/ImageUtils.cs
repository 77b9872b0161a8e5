/*
 * Static helpers for the signature images: scaling from canvas pixels to page points, rendering an
 * ink stroke to PNG bytes, and converting between byte arrays, streams, WPF bitmap sources and
 * GDI+ bitmaps. Each helper works on its arguments alone and keeps no state.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Controls;

namespace QEFirma
{
    public static class ImageUtils
    {
        public enum Dimensioni
        {
            Altezza, Larghezza
        }
        /// <summary>
        /// Scales a canvas measurement by 842 for portrait height or landscape width and by 595
        /// otherwise, relative to canvasRes: 500 px on a 1000 px portrait height gives 500 × 842 /
        /// 1000 = 421. A canvasRes of 0 yields infinity or NaN rather than an exception.
        /// </summary>
        public static double PxTo72dpi(double pxRilevati, double canvasRes, Dimensioni dimensione, bool landscape = false)
        {

            return pxRilevati * ((dimensione == Dimensioni.Altezza && !landscape) || (dimensione == Dimensioni.Larghezza && landscape) ? 842 : 595) / canvasRes;
        }
        /// <summary>
        /// Renders one stroke to a 96 dpi PNG as large as its bounds, truncated to whole pixels, on
        /// a transparent background. The stroke is moved to the origin first, and that move stays
        /// on the caller's stroke.
        /// </summary>
        public static byte[] DoImgFromStroke(System.Windows.Ink.Stroke stroke) {
            byte[] b = null;
            Rect bounds = stroke.GetBounds();

            RenderTargetBitmap tb = new RenderTargetBitmap((Int32)bounds.Width, (Int32)bounds.Height, 96, 96, PixelFormats.Pbgra32);
            DrawingVisual dv = new DrawingVisual();
            DrawingContext dc = dv.RenderOpen();
            dc.DrawRectangle(null, null, new Rect(0, 0, (Int32)bounds.Width, (Int32)bounds.Height));
            DrawingAttributes da = new DrawingAttributes();
            da.Color = Colors.Black;

            //Sottrae le coordinate del container dello stroke dalla traslazione dello stroke, per centrare la firma
            stroke.Transform(new MatrixTransform( 1, 0, 0, 1, 0 - bounds.Left, 0 - bounds.Top).Matrix, false);

            stroke.Draw(dc);
            dc.Close();
            tb.Render(dv);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(tb));
            using (MemoryStream 	 m = new MemoryStream())
            {
                encoder.Save(m);
                b =  m.ToArray();
            }
            return b;
        }

        public static System.Drawing.Image GetImageFromByteArray(byte[] bytes) {
            MemoryStream ms = new MemoryStream();
            ms.Write(bytes, 0, bytes.Length);
            ms.Flush();
            // GDI+ needs its stream open for the bitmap's whole life, so the stream is left open
            // and goes with the bitmap.
            return new System.Drawing.Bitmap(ms);
        }
        public static ImageSource BitmapFromUri(string filePath)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = new Uri(filePath);
            // OnLoad reads the whole file during EndInit, so the file is not kept open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();

            return bitmap;
        }
        static public string GetBase64StringFromBitmap(System.Drawing.Bitmap bmp) {
            return System.Convert.ToBase64String(GetByteArrayFromBitmap(bmp));
        }
        /// <summary>
        /// Encodes as BMP, not PNG, so the Base64 string above carries BMP data.
        /// </summary>
        static public byte[] GetByteArrayFromBitmap(System.Drawing.Bitmap bmp) {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            return ms.ToArray();
        }
        static public byte[] GetByteArrayBitmapFromImage(System.Drawing.Image img) {
            MemoryStream stream = new MemoryStream();
            img.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            // The stream is rewound after saving so the read copies all of it from the start; one
            // Read is enough for a MemoryStream.
            stream.Position = 0;
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            stream.Flush();
            return data;
        }
        /// <summary>
        /// Unlike the BMP helpers this one produces PNG bytes, which can keep the source's
        /// transparency.
        /// </summary>
        static public byte[] BitmapSource2ByteArray(BitmapSource source) {

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            BitmapFrame outputFrame = BitmapFrame.Create(source);
            encoder.Frames.Add(outputFrame);

            // Save to memory stream
            var ms = new MemoryStream();
            encoder.Save(ms);
            return ms.ToArray();
        }
        static public MemoryStream GetStreamFromByteArray(byte[] b) {

            MemoryStream ms = new MemoryStream();
            ms.Write(b, 0, b.Length);
            ms.Flush();
            // Rewound, so whoever reads the stream gets the bytes from the start.
            ms.Position = 0;

            return ms;
        }
        private struct Proporzioni
        {
            public const double w = 1.10;
            public const double h = 1.10;
        }

    }
}
