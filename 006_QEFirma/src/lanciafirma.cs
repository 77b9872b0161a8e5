using System;
using System.IO;
using System.Windows;
using FlSigCaptLib;
using FLSIGCTLLib;

namespace QEFirma
{
    /// <summary>
    /// Takes the signatures on the pad, one signer at a time, and seals each into the PDF.
    /// </summary>
    internal static class lanciafirma
    {
        /// <summary>
        /// Captures the signer's signature for the reason, renders it as firma_N.png beside the
        /// executable (N its place among the signatures) and seals it; firma.firmato tells
        /// whether it was signed. With anteprimaTavoletta the page to sign is first shown on the
        /// pad's screen and the signer goes on only after confirming.
        /// </summary>
        internal static void iniziaFirma(PosizioneFirma firma, bool anteprimaTavoletta)
        {
            firma.firmato = false;
            try
            {
                if (anteprimaTavoletta && !AnteprimaSuTavoletta(firma))
                {
                    return;
                }
                SigCtl sigCtl = new SigCtl();
                DynamicCaptureResult esito = new DynamicCapture().Capture(sigCtl, (firma.suffisso + " " + firma.nominativo).Trim(), App.parametri.motivo);
                File.AppendAllText(App.fileLog, "Acquisizione firma " + firma.nominativo + ": " + esito + Environment.NewLine);
                if (esito != DynamicCaptureResult.DynCaptOK)
                {
                    if (esito != DynamicCaptureResult.DynCaptCancel)
                    {
                        MessageBox.Show("Errore della tavoletta durante l'acquisizione della firma (" + esito + ")", App.errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return;
                }
                firma.fileNamePng = String.Format("firma_{0}.png", App.parametri.firme.IndexOf(firma));
                // Rendered at 3 pixels a point of the rectangle it fills, ink black on a
                // transparent background.
                ((SigObj)sigCtl.Signature).RenderBitmap(Path.Combine(App.currDir, firma.fileNamePng), Math.Abs(firma.destra - firma.sinistra) * 3, Math.Abs(firma.sotto - firma.sopra) * 3, "image/png", 2f, 0x000000, 0xFFFFFF, -1, -1, RBFlags.RenderEncodeData | RBFlags.RenderColor32BPP | RBFlags.RenderBackgroundTransparent | RBFlags.RenderOutputFilename);
                pdfsealer.iniziadigitale(firma);
            }
            catch (Exception ex)
            {
                File.AppendAllText(App.fileLog, "Errore firma: " + ex.Message + Environment.NewLine);
                MessageBox.Show("Errore durante la firma: " + ex.Message, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Renders the signature's page as firma_thumb_page_N.png in the temp folder, shows it on
        /// the pad and asks whether to sign. An A4 page at 40 dpi (331 x 468) fits the 480 pixel
        /// high screen.
        /// </summary>
        private static bool AnteprimaSuTavoletta(PosizioneFirma firma)
        {
            string thumb = Path.Combine(App.tempFolder, "firma_thumb_page_" + firma.pagina + ".png");
            GhostscriptSharp.GhostscriptWrapper.GeneratePageThumb(App.parametri.percorso, thumb, firma.pagina, 40, 40);
            FlWizCOMLib.WizCtl wizard = new FlWizCOMLib.WizCtl();
            wizard.Licence = "<WACOM_SIGNATURE_SDK_LICENCE>";
            if (!wizard.PadConnect())
            {
                File.AppendAllText(App.fileLog, "Impossibile connettersi al tablet per l'anteprima" + Environment.NewLine);
                return true;
            }
            wizard.Reset();
            ((FlWizCOMLib.IWizCtl2)wizard).AddObject(FlWizCOMLib.ObjectType.ObjectImage, "Image", "center", "middle", thumb, null);
            wizard.Display();
            bool conferma = MessageBox.Show("Il documento è visualizzato sulla tavoletta. Procedere con la firma?", App.infoCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            wizard.Reset();
            wizard.Display();
            wizard.PadDisconnect();
            return conferma;
        }
    }
}
