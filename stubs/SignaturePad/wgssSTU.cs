// Stand-in for the pad maker's low-level tablet SDK (COM type library wgssSTU), used over USB or
// a serial port. The tablet is a device this machine does not have: the stand-in acts as one
// connected 800 x 480 tablet. Only what the suite calls.
using System;
using System.Drawing;
using System.IO;

namespace wgssSTU
{
    public interface IUsbDevice
    {
    }

    public interface IErrorCode
    {
        int value { get; }
        String message { get; }
    }

    public interface ICapability
    {
        ushort screenWidth { get; }
        ushort screenHeight { get; }
    }

    internal class Esito : IErrorCode, ICapability, IUsbDevice
    {
        public int value { get; set; }
        public String message { get; set; }
        public ushort screenWidth { get { return 800; } }
        public ushort screenHeight { get { return 480; } }
    }

    public class UsbDevices
    {
        public int Count { get { return 1; } }
        public IUsbDevice this[int index] { get { return new Esito(); } }
    }

    public class Tablet
    {
        private bool connesso;

        public IErrorCode usbConnect(IUsbDevice device, bool exclusiveLock)
        {
            connesso = device != null;
            return new Esito { value = connesso ? 0 : 1, message = connesso ? "" : "No USB device" };
        }

        public IErrorCode serialConnect(String port, uint baudRate, bool useCrc)
        {
            connesso = !String.IsNullOrEmpty(port) && baudRate > 0;
            return new Esito { value = connesso ? 0 : 1, message = connesso ? "" : "Invalid serial port or baud rate" };
        }

        public ICapability getCapability()
        {
            return new Esito();
        }

        public void getInformation()
        {
        }

        public void writeImage(byte encodingMode, object data)
        {
            if (!connesso) throw new InvalidOperationException("Tablet not connected");
        }

        public void disconnect()
        {
            connesso = false;
        }
    }

    public class ProtocolHelper
    {
        /// <summary>
        /// Decodes an image file's bytes, fits it to width x height and returns its pixels as
        /// 24-bit colour, three bytes (blue, green, red) a pixel, row by row.
        /// </summary>
        public object flattenColor24(object bitmapData, ushort width, ushort height)
        {
            using (Image origine = Image.FromStream(new MemoryStream((byte[])bitmapData)))
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.DrawImage(origine, 0, 0, width, height);
                }
                byte[] dati = new byte[width * height * 3];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        int i = (y * width + x) * 3;
                        dati[i] = c.B;
                        dati[i + 1] = c.G;
                        dati[i + 2] = c.R;
                    }
                return dati;
            }
        }
    }
}
