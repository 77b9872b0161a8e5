// Stand-in for the signature pad SDK's wizard control (COM type library FlWizCOMLib), which
// draws screens on the pad. The pad is a device this machine does not have: the stand-in acts as
// a connected 800 x 480 pad. Only what the suite calls.
using System;
using System.IO;

namespace FlWizCOMLib
{
    public enum ObjectType
    {
        ObjectImage
    }

    public interface IWizCtl2
    {
        void AddObject(ObjectType type, String id, object x, object y, object data, object options);
    }

    public class WizCtl : IWizCtl2
    {
        private bool connesso;

        public String Licence { get; set; }
        public int PadWidth { get { return connesso ? 800 : 0; } }
        public int PadHeight { get { return connesso ? 480 : 0; } }

        public bool PadConnect()
        {
            connesso = true;
            return true;
        }

        public void PadDisconnect()
        {
            connesso = false;
        }

        public void Reset()
        {
        }

        public void Display()
        {
            if (!connesso) throw new InvalidOperationException("Pad not connected");
        }

        /// <summary>
        /// For an image, data is the path of its file.
        /// </summary>
        public void AddObject(ObjectType type, String id, object x, object y, object data, object options)
        {
            if (type == ObjectType.ObjectImage && !File.Exists((String)data)) throw new FileNotFoundException("Image not found", (String)data);
        }
    }
}
