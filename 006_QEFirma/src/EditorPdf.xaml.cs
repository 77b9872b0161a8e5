/*
 * Hosts a WPF editor where the user marks up the PDF at App.parametri.percorso with ink strokes,
 * check-mark images, text boxes and signature boxes, then stamps the marks into that file. Page
 * previews come from Helper.GeneraImmagini and are listed in anteprime. All pages share one
 * InkCanvas, so its children and strokes are saved into the page being left and restored from the
 * page being opened whenever the selection changes. The EditMode in current, set by the toolbar
 * handlers, decides what a click on the canvas creates. On confirmation, strokes, images and text
 * are written into the PDF through ModificaPdf, one element per rewrite, while signature boxes are
 * converted to PDF points and collected in firme for the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using iTextSharp.text.pdf;
using iTextSharp.text;
using MessageBox = System.Windows.MessageBox;
using Image = System.Windows.Controls.Image;
using Rectangle = iTextSharp.text.Rectangle;
using QEFirma.Utili;
using QEFirma.Controlli;
using System.Data;
using Color = System.Windows.Media.Color;

namespace QEFirma
{
    public partial class EditorPdf : Window
    {
        /// <summary>
        /// Side, in device-independent pixels, of new check marks and of their cursor; it is
        /// replaced by the value picked in listSpuntaSize.
        /// </summary>
        private int spuntaSize = 24;
        private int fontSize = 9;
        /// <summary>
        /// Tool chosen on the toolbar; inkCanvas_MouseMove and inkCanvas_MouseLeftButtonDown branch
        /// on it, and None means a click adds nothing.
        /// </summary>
        private enum EditMode
        {
            None,
            Disegna,
            Cancella,
            Firma,
            Seleziona,
            Spunta,
            Testo
        }
        private EditMode current;
        /// <summary>
        /// One entry per preview image, in page order; each entry holds the elements and strokes of
        /// its page while another page is on the canvas.
        /// </summary>
        private List<Anteprima> listAnteprime;
        /// <summary>
        /// Page currently shown on the canvas; it stays null until the first selection change,
        /// which only records it.
        /// </summary>
        private Anteprima anteprima;
        /// <summary>
        /// Filled by btnConferma_Click with signature positions in PDF points, and read by the
        /// caller after the dialog returns true.
        /// </summary>
        public List<PosizioneFirma> firme;
        private Cursor spunta;
        private Cursor curTesto;
        /// <summary>
        /// Size of page 1 in PDF points (1/72 inch), read once; ModificaPdf uses the height to flip
        /// canvas Y into PDF Y, whose origin is at the bottom-left.
        /// </summary>
        private int page72dpiW;
        private int page72dpiH;
        private iTextSharp.text.Font arial;
        private string[] precaricati;
        /// <summary>
        /// Signature count; btnConferma_Click resets it and recounts from the saved pages, so the
        /// increments and decrements made on clicks do not decide confirmation.
        /// </summary>
        private int countFirme;
        /// <summary>
        /// True when page 1 is wider than it is tall; passed to every ImageUtils.PxTo72dpi call.
        /// </summary>
        private bool landscape;
        public EditorPdf(string[] precaricati = null)
        {
            InitializeComponent();
            File.AppendAllText(App.fileLog, "Avvio Form Modifica documento" + Environment.NewLine);
            this.precaricati = precaricati;
            // Preloaded signer names are shown under the signature buttons; the second button
            // appears only when at least two names are given, and names after the second are not
            // used.
            if (precaricati != null && precaricati.Length > 0)
            {
                if (precaricati.Length == 1)
                {
                    txtFirma1.Text = txtFirma1.Text + Environment.NewLine + precaricati[0];
                }
                else if (precaricati.Length > 1)
                {
                    // The array is reversed in place, and it is the same array the caller passed
                    // in, so with names A, B, C, precaricati[0] becomes C and precaricati[1]
                    // becomes B, both here and in inkCanvas_MouseLeftButtonDown.
                    Array.Reverse(this.precaricati);
                    txtFirma1.Text = txtFirma1.Text + Environment.NewLine + precaricati[0];
                    btnFirma2.Visibility = Visibility.Visible;
                    txtFirma2.Text = txtFirma2.Text + Environment.NewLine + precaricati[1];
                }
            }
            firme = new List<PosizioneFirma>();
            var img = new Image();
            img.Source = ImageUtils.BitmapFromUri(App.currDir + @"\Risorse\spunta32.png");
            spunta = CursorHelper.CreateCursor(img);
            img = new Image();
            img.Source = ImageUtils.BitmapFromUri(App.currDir + @"\Risorse\font-solid.png");
            curTesto = CursorHelper.CreateCursor(img);
            try
            {
                // Only the first page is measured, and its height is used for every page in
                // ModificaPdf.
                using (var input = new FileStream(App.parametri.percorso, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Rectangle rect = new PdfReader(input).GetPageSize(1);
                    this.page72dpiW = (int)rect.Width;
                    this.page72dpiH = (int)rect.Height;
                    this.landscape = this.page72dpiW > this.page72dpiH;
                }
                // Registers the system font folders so that GetFont can find Arial by name for the
                // text stamped from text boxes.
                FontFactory.RegisterDirectories();
                this.arial = new iTextSharp.text.Font(FontFactory.GetFont("Arial", 9f, iTextSharp.text.Font.NORMAL));

                List<String> preview = Helper.GeneraImmagini();
                // Pagina is 1-based, matching the page numbers that PdfStamper.GetOverContent
                // expects.
                this.listAnteprime = preview.Select((item, index) => new Anteprima { Pagina = index + 1, Immagine = ImageUtils.BitmapFromUri(item)}).ToList();
                anteprime.ItemsSource = listAnteprime;
                // Selecting index 0 lets anteprime_SelectionChanged record the first page as
                // anteprima.
                anteprime.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                // A failure while reading the PDF, loading fonts or building the previews closes
                // the window without a result.
                MessageBox.Show("Impossibile visualizzare anteprima del documento: " + ex.Message, App.errCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                this.Close();
            }
        }
        private void btnFirma_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            // Both signature toggles share this handler; the sender is matched against each button
            // to decide which one shows as checked, and that choice later picks the preloaded
            // name.
            if (sender.GetHashCode() == btnFirma.GetHashCode())
            {
                btnFirma.IsChecked = true;
            }
            else if (sender.GetHashCode() == btnFirma2.GetHashCode())
            {
                btnFirma2.IsChecked = true;
            }
            current = EditMode.Firma;
            // Editing mode None stops the canvas from inking, so clicks reach
            // inkCanvas_MouseLeftButtonDown and place a box.
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            mainImage.Source = null;
            anteprime.ItemsSource = null;
            this.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Maximized;
        }
        private void btnDisegna_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            btnDisegna.IsChecked = true;
            current = EditMode.Disegna;
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
        }
        private void btnGomma_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            btnGomma.IsChecked = true;
            current = EditMode.Cancella;
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
            // Erases the parts of strokes under a 20 by 20 ellipse; placed elements are not
            // touched in this mode.
            inkCanvas.EraserShape = new EllipseStylusShape(20, 20);
        }
        private void btnSeleziona_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            btnSeleziona.IsChecked = true;
            current = EditMode.Seleziona;
            inkCanvas.EditingMode = InkCanvasEditingMode.Select;
        }
        private void btnConferma_Click(object sender, RoutedEventArgs e)
        {
            // Saves the visible canvas into its page first; without this, the edits on the page
            // currently shown would be missed.
            ApplicaCanvasAttuale();
            firme.Clear();
            countFirme = 0;
            // The first pass only validates, requiring every signature box to carry a signer name.
            foreach (var ap in listAnteprime)
            {
                if (ap.InkElements != null)
                {
                    foreach (var item in ap.InkElements)
                    {
                        if (item != null && item is SignCursor)
                        {
                            countFirme++;
                            // Checked before anything is stamped, so a refused confirmation
                            // leaves the file untouched and can be repeated.
                            if (String.IsNullOrEmpty((item as SignCursor).Firmatario))
                            {
                                MessageBox.Show("Si deve inserire un nominativo per ogni firma!", App.errCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                    }
                }
            }
            // Without at least one signature box nothing is written, and the window stays open
            // with a warning.
            if (countFirme > 0)
            {
                // For each page, strokes are stamped before images and text boxes; signature boxes
                // are never stamped here, only recorded.
                foreach (var ap in listAnteprime)
                {
                    if (ap.Strokes != null)
                    {
                        foreach (var item in ap.Strokes)
                        {
                            ModificaPdf(ap.Pagina, item);
                        }
                    }
                    if (ap.InkElements != null)
                    {
                        foreach (var item in ap.InkElements)
                        {
                            if (item != null)
                            {
                                if (item is SignCursor)
                                {
                                    PosizioneFirma f = new PosizioneFirma();
                                    f.pagina = ap.Pagina;
                                    f.preview = 0; //i px di questo campo sono quelli del pdf, impostare a 0
                                    // The canvas position is scaled to PDF points, and sopra stays
                                    // measured from the top, unlike the stamped elements, which
                                    // ModificaPdf flips.
                                    f.sopra = (int)ImageUtils.PxTo72dpi(Convert.ToInt32(item.GetValue(InkCanvas.TopProperty)), inkCanvas.ActualHeight, ImageUtils.Dimensioni.Altezza, this.landscape);
                                    f.sinistra = (int)ImageUtils.PxTo72dpi(Convert.ToInt32(item.GetValue(InkCanvas.LeftProperty)), inkCanvas.ActualWidth, ImageUtils.Dimensioni.Larghezza, this.landscape);
                                    // The box is a fixed 200 by 50 points from its top-left
                                    // corner: left 100 and top 80 give destra 300 and sotto 130.
                                    f.destra = f.sinistra + 200;
                                    f.sotto = f.sopra + 50;
                                    f.nominativo = (item as SignCursor).Firmatario;
                                    firme.Add(f);
                                }
                                else if (item is Image)
                                {
                                    ModificaPdf(ap.Pagina, null, item as Image);
                                }
                                else if (item is TextBox)
                                {
                                    ModificaPdf(ap.Pagina, null, null, item as TextBox);
                                }
                            }
                        }
                    }
                }
                // DialogResult true tells the caller that the PDF has been rewritten and that
                // firme is ready.
                this.DialogResult = true;
                this.Close();
                return;
            }
            MessageBox.Show("Si deve inserire almeno un campo di firma!", App.errCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        /// <summary>
        /// Stamps one stroke, image or text box on page pagina and replaces the source PDF with the
        /// result, so each call rereads the file written by the previous call. One of stroke,
        /// element or textBox is expected; if all are null, the file is rewritten with no new
        /// content.
        /// </summary>
        private void ModificaPdf(int pagina, Stroke stroke, Image element = null, TextBox textBox = null)
        {
            string fileName = Path.GetFileName(App.parametri.percorso);
            string newFile = Path.GetDirectoryName(App.parametri.percorso) + @"\[Modificato]" + fileName;
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            int yPdf = 0;
            byte[] pic = null;
            if (stroke != null)
            {
                // Stroke bounds are already in canvas coordinates, and the stroke itself is
                // rendered to image bytes by ImageUtils.DoImgFromStroke.
                var rect = stroke.GetBounds();
                top = Convert.ToInt32(rect.Top);
                height = Convert.ToInt32(rect.Height);
                left = Convert.ToInt32(rect.Left);
                width = Convert.ToInt32(rect.Width);
                pic = ImageUtils.DoImgFromStroke(stroke);
            }
            else if (element != null)
            {
                top = Convert.ToInt32(element.GetValue(InkCanvas.TopProperty));
                height = Convert.ToInt32(element.ActualHeight);
                left = Convert.ToInt32(element.GetValue(InkCanvas.LeftProperty));
                width = Convert.ToInt32(element.ActualWidth);
                pic = ImageUtils.BitmapSource2ByteArray((BitmapSource)element.Source);
            }
            else if (textBox != null)
            {
                // A text box yields no image bytes, so pic stays null and the text branch below
                // draws it.
                top = Convert.ToInt32(textBox.GetValue(InkCanvas.TopProperty));
                height = Convert.ToInt32(textBox.ActualHeight);
                left = Convert.ToInt32(textBox.GetValue(InkCanvas.LeftProperty));
                width = Convert.ToInt32(textBox.ActualWidth);
            }
            // All four values are converted from canvas pixels to PDF points, relative to the
            // current canvas size.
            top = (int)ImageUtils.PxTo72dpi(top, inkCanvas.ActualHeight, ImageUtils.Dimensioni.Altezza, this.landscape);
            height = (int)ImageUtils.PxTo72dpi(height, inkCanvas.ActualHeight, ImageUtils.Dimensioni.Altezza, this.landscape);
            left = (int)ImageUtils.PxTo72dpi(left, inkCanvas.ActualWidth, ImageUtils.Dimensioni.Larghezza, this.landscape);
            width = (int)ImageUtils.PxTo72dpi(width, inkCanvas.ActualWidth, ImageUtils.Dimensioni.Larghezza, this.landscape);
            // PDF Y grows upward from the bottom, so the bottom edge is page height minus top
            // minus height: on an 842-point page, top 100 and height 50 give yPdf 692.
            yPdf = this.page72dpiH - top - height;
            using (var input = new FileStream(App.parametri.percorso, FileMode.Open, FileAccess.Read, FileShare.Read)) //l'input è da dove comincio a leggere
            using (var output = new FileStream(newFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                var stamper = new PdfStamper(new PdfReader(input), output);
                // The over content is drawn above the existing page content.
                var cb = stamper.GetOverContent(pagina);
                if (pic != null)
                {
                    iTextSharp.text.Image imgPdf = iTextSharp.text.Image.GetInstance(pic);
                    // ScaleToFit keeps the aspect ratio inside the box, so the image can come out
                    // smaller than width by height.
                    imgPdf.ScaleToFit(width, height);
                    imgPdf.SetAbsolutePosition(left, yPdf);
                    cb.AddImage(imgPdf);
                }
                else if (textBox != null)
                {
                    ColumnText ct = new ColumnText(cb);
                    // The column is the text box rectangle in PDF points; text that does not fit
                    // in it is left out by the single Go call.
                    ct.SetSimpleColumn(left, yPdf, left + width, yPdf + height);
                    // Uses the 9-point Arial loaded in the constructor, not the 11-point size
                    // shown in the text box.
                    iTextSharp.text.Paragraph par = new iTextSharp.text.Paragraph(textBox.Text, arial);
                    ct.AddText(par);
                    ct.Go();
                }
                stamper.Close();
            }
            // The result is first written next to the source with a [Modificato] prefix, then
            // moved over the original after both streams are closed.
            File.Delete(App.parametri.percorso);
            File.Move(newFile, App.parametri.percorso);
        }
        /// <summary>
        /// Snapshots the canvas into the current page: children and strokes are copied into arrays,
        /// or set to null when empty. The copy includes child 0, which anteprime_SelectionChanged
        /// skips when it restores a page.
        /// </summary>
        private void ApplicaCanvasAttuale()
        {
            if (inkCanvas.Children.Count > 0)
            {
                anteprima.InkElements = new UIElement[inkCanvas.Children.Count];
                inkCanvas.Children.CopyTo(anteprima.InkElements, 0);
            }
            else
            {
                anteprima.InkElements = null;
            }
            if (inkCanvas.Strokes.Count > 0)
            {
                anteprima.Strokes = new Stroke[inkCanvas.Strokes.Count];
                inkCanvas.Strokes.CopyTo(anteprima.Strokes, 0);
            }
            else
            {
                anteprima.Strokes = null;
            }
        }
        private void inkCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(inkCanvas);
            double x = p.X;
            double y = p.Y;
            // In signature mode the SignCursor element follows the pointer as a preview, and the
            // system cursor is hidden.
            if (current == EditMode.Firma)
            {
                SignCursor.Visibility = Visibility.Visible;
                InkCanvas.SetTop(SignCursor, y);
                InkCanvas.SetLeft(SignCursor, x);
                inkCanvas.Cursor = Cursors.None;
            }
            else if (current == EditMode.Spunta)
            {
                inkCanvas.Cursor = spunta;
                // Mouse.SetCursor also changes the visible cursor right away.
                Mouse.SetCursor(spunta);
            }
            else if (current == EditMode.Testo)
            {
                inkCanvas.Cursor = curTesto;
                Mouse.SetCursor(curTesto);
            }
            else
            {
                // Other modes restore the default cursor and hide the preview.
                inkCanvas.Cursor = null;
                SignCursor.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void inkCanvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(inkCanvas);
            double x = p.X;
            double y = p.Y;
            if (current == EditMode.Firma)
            {
                var signObj = new SignCursor();
                // The name comes from the checked toggle: the first toggle takes precaricati[0],
                // and the second takes precaricati[1] when it exists; otherwise Firmatario stays
                // unset and must be typed into the box.
                if (this.precaricati != null && this.precaricati.Length > 0)
                {
                    if (btnFirma.IsChecked.Value)
                    {
                        signObj.Firmatario = this.precaricati[0];
                    }
                    else if (this.precaricati.Length > 1)
                    {
                        if (btnFirma2.IsChecked.Value)
                        {
                            signObj.Firmatario = this.precaricati[1];
                        }
                    }
                }
                signObj.OnConfirm += signObj_OnConfirm;
                signObj.OnDelete += signObj_OnDelete;
                inkCanvas.Children.Add(signObj);
                InkCanvas.SetTop(signObj, y);
                InkCanvas.SetLeft(signObj, x);
                this.countFirme++;
                // After one box the tool returns to None, so each click places at most one box;
                // signObj_OnConfirm or signObj_OnDelete turns the tool back on when the first
                // toggle is checked.
                current = EditMode.None;
                inkCanvas.EditingMode = InkCanvasEditingMode.None;
                inkCanvas.Cursor = null;
                SignCursor.Visibility = Visibility.Hidden;
            }
            else if (current == EditMode.Spunta)
            {
                // The size is read again from the list on each click, so a new selection applies
                // to the next mark.
                spuntaSize = (int)listSpuntaSize.SelectedValue;
                Image image = new Image();
                image.Source = ImageUtils.BitmapFromUri(App.currDir + @"\Risorse\spunta32.png");
                image.Height = spuntaSize;
                image.Width = spuntaSize;
                inkCanvas.Children.Add(image);
                InkCanvas.SetTop(image, y);
                InkCanvas.SetLeft(image, x);
            }
            else if (current == EditMode.Testo)
            {
                TextBox t = new TextBox();
                t.FontSize = 11;
                t.MinWidth = 100;
                t.AcceptsReturn = true;
                t.Padding = new Thickness(3);
                inkCanvas.Children.Add(t);
                InkCanvas.SetTop(t, y);
                InkCanvas.SetLeft(t, x);
                // Focus lets the user type into the new box at once.
                t.Focus();
            }
        }

        /// <summary>
        /// Only the first signature toggle turns signature mode back on after a box is confirmed.
        /// </summary>
        private void signObj_OnConfirm(object sender, EventArgs e)
        {
            if (btnFirma.IsChecked.Value)
            {
                current = EditMode.Firma;
                inkCanvas.EditingMode = InkCanvasEditingMode.None;
            }
        }
        private void signObj_OnDelete(object sender, EventArgs e)
        {
            // A box is removed only when it sits after the first child; the child at index 0 is
            // left in place, as it is on page switches.
            if (inkCanvas.Children.IndexOf((SignCursor)sender) > 0)
            {
                inkCanvas.Children.Remove((SignCursor)sender);
                this.countFirme--;
            }
            if (btnFirma.IsChecked.Value)
            {
                current = EditMode.Firma;
                inkCanvas.EditingMode = InkCanvasEditingMode.None;
            }
        }
        private void inkCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            SignCursor.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Swaps the shared canvas content when another page is picked. The page being left is
        /// saved, every child after the first and all strokes are cleared, and the saved children
        /// (minus the first) and strokes of the page being opened are added back. Reselecting the
        /// same page does nothing.
        /// </summary>
        private void anteprime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (anteprime.SelectedItem != null)
            {
                if (anteprima == null)
                {
                    anteprima = (Anteprima)anteprime.SelectedItem;
                    return;
                }
                if (anteprima != (Anteprima)anteprime.SelectedItem)
                {
                    ApplicaCanvasAttuale();
                    anteprima = (Anteprima)anteprime.SelectedItem;
                    if (inkCanvas.Children.Count > 1)
                    {
                        inkCanvas.Children.RemoveRange(1, inkCanvas.Children.Count - 1);
                    }
                    inkCanvas.Strokes.Clear();
                    if (anteprima.InkElements != null)
                    {
                        if (anteprima.InkElements.Count() > 0)
                        {
                            // Skip(1) drops the saved copy of child 0, which never left the
                            // canvas.
                            foreach (var item in anteprima.InkElements.Skip(1))
                            {
                                inkCanvas.Children.Add(item);
                            }
                        }
                    }
                    if (anteprima.Strokes != null)
                    {
                        if (anteprima.Strokes.Count() > 0)
                        {
                            foreach (var item in anteprima.Strokes)
                            {
                                inkCanvas.Strokes.Add(item);
                            }
                        }
                    }
                    inkCanvas.UpdateLayout();
                }
            }
        }
        private void btnSpunta_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            btnSpunta.IsChecked = true;
            current = EditMode.Spunta;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            // Setting the list to the current size keeps it in step with spuntaSize and can raise
            // listSpuntaSize_SelectionChanged.
            listSpuntaSize.SelectedValue = spuntaSize;
        }

        private void btnTesto_Click(object sender, RoutedEventArgs e)
        {
            ResetBtns();
            btnTesto.IsChecked = true;
            current = EditMode.Testo;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
        }
        private void listSpuntaSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list items are read as int, and the check-mark cursor is rebuilt at the new size
            // so the pointer previews the mark.
            spuntaSize = (int)listSpuntaSize.SelectedItem;
            var img = new Image();
            img.Source = ImageUtils.BitmapFromUri(App.currDir + @"\Risorse\spunta32.png");
            img.Height = spuntaSize;
            img.Width = spuntaSize;
            spunta = CursorHelper.CreateCursor(img);
        }
        private void ResetBtns()
        {
            // Clears every toggle, so the handler that calls it leaves only its own button
            // checked.
            btnTesto.IsChecked = btnSpunta.IsChecked = btnSeleziona.IsChecked = btnGomma.IsChecked = btnFirma2.IsChecked = btnFirma.IsChecked = btnDisegna.IsChecked = false;
        }
    }
}
