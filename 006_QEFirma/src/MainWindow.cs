namespace QEFirma
{
    /// <summary>
    /// Landscape preview of the document before a signature: MainVert's window, layout and
    /// buttons with landscape sizes, placed again on the same screen.
    /// </summary>
    public class MainWindow : MainVert
    {
        public MainWindow()
        {
            Height = 768;
            Width = 1024;
            pdfViewerWrapper.Height = 650;
            pdfViewerWrapper.Width = 1016;
            MaximizeToSecondaryMonitor();
        }
    }
}
