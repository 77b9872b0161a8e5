/*
 * Holds the program's fixed text and numbers: console labels, error and status messages, the usage
 * guide, default option values, page names, the pixel page sizes and box scale factors for each
 * format, and the ink settings used when a signature is drawn. Every member is a compile-time
 * constant read by Program and Signature, so there is no state here and no call order to keep.
 */
using System;

namespace GetSignature
{
    class ConstData
    {

        //console output
        public const String SourcePath = "  Source file path:      ";
        /// <summary>
        /// These labels share one padded width, so Main's settings summary prints each value in the
        /// same column.
        /// </summary>
        public const String SourceFile = "  Source file name:      ";
        public const String DestinationPath = "  Destination file path: ";
        public const String DestinationFileName = "  Destination file name: ";
        public const String DelSource = "  Delete source file:    ";
        public const String PageSize = "  PDF page size:         ";
        public const String TagName = "  Tag name:              ";
        public const String TagValue = "  Tag value:             ";
        public const String Author = "  PDF Author:            ";
        public const String Title = "  PDF Title:             ";

        //error
        public const String SintaxError = "Error sintax, type -h for guide!";        
        /// <summary>
        /// Main prints the error text and ends the process with a matching code: 1 for TagLost and
        /// SintaxError, 2 for WhoNotFound and WhyNotFound, 4 and 5 for the destination folder, 6
        /// for PageFormatError and DestinationFileInUse; the four capture messages and
        /// InterfaceNotReady come from takeSignature, after which Main exits with 2.
        /// </summary>
        public const String SignatureCapturedError = "Error:  Collection Signature aborted";	/* Collection of signature aborted */
        public const String SignatureCancelled = "Error: Signature cancelled by user";	/* User cancelled the signature process */
        public const String NoServiceAvailable = "Error: Signature Service not found";	/* Signature service not found */
        public const String DeviceError = "Error: Unknown error in Signature Device";	/* Unknown signature error */
        public const String UnexpectedError = "Error: Unexpected  Error!";	/* Unexpected error */
        public const String TagLost = "Error: Unable to find tag value";
        public const String DestinationFolderNotExsist = "Error: Destination Folder not found or not readable";
        public const String DestinationFolderNotWritable = "Error: Destination fodler not writable";
        public const String DestinationFileInUse = "Error: Unable to write PDF file: destination file in use!";
        public const String WhoNotFound = "Error: Who not found in signature definition.";
        public const String WhyNotFound = "Error: Why not found in signature definition.";
        public const String InterfaceNotReady = "Error: Signature interface not found! Please install driver first!";
        public const String PageFormatError = "Error: Incorrect page format";


        //process status
        public const String StartSignature = "Starting signature acquisition";
        /// <summary>
        /// Main and takeSignature print these status lines in the order the steps run;
        /// SourceFileNotExsist is printed as a failure, with exit code 3.
        /// </summary>
        public const String SignatureCaptured = "Signature acquired";
        public const String SignatureImmageCreated = "Temporary signature immage created";
        public const String SignatureImmageAdded = "Adding image to the HTML document";
        public const String TmpHtmlFileSaved = "HTML temporary files saved";
        public const String PDFFileCreated = "PDF create";
        public const String DeleteTemporaryFiles = "Temporary files deleted";
        public const String SourceFileNotExsist = "Source file not found or not readable";
        public const String DeleteSourceFile = "Source file deleted";


        /// <summary>
        /// Shown only when the first argument is -h or --help; the defaults it lists match
        /// DefaultTagName, DefaultTagValue, A4 and DefaultTitle below.
        /// </summary>
        public const String ProgamUsage = "Program usage:\n" +
            " \t-h or --help or -?\tShow this guide\n" +
            "\t-in or --inputFile\t(REQUIRED) Source HTML file Path\n" +
            "\t-out or --outputFile\tPDF file Path (default: source file path)\n" +
            "\t-ds or --delSource\tDelete source file\n" +
            "\t-tn or --tagName\tTag name for signature insertion (default: name)\n" +
            "\t-tv or --tagValue\tTag value for signature insertion (default: firma)\n" +
            "\t-p or --page\t\tPDF page size (default: A4, select: A4, A5, A3)\n" +
            "\t-a or --author\t\tPDF file Author (default: blank)\n" +
            "\t-t or --title\t\tPDF file title (default: Gestione Documentale)\n" +
            "\t";

        //default value
        public const String DefaultHtmlFileName = "tmp.html";
        /// <summary>
        /// Main creates and deletes an empty file with this name to test that the destination
        /// folder is writable; DefaultHtmlFileName is the temporary HTML it writes there before
        /// conversion.
        /// </summary>
        public const String TmpTestFileName = ".tmp000151025";
        public const String DefaultTitle = "Gestione Documentale";
        public const String DefaultTagName = "name";
        public const String DefaultTagValue = "firma";

        //page  default
        public const String A3 = "A3";
        /// <summary>
        /// The -p value is compared with these by exact, case-sensitive match, so "a4" matches none
        /// of them.
        /// </summary>
        public const String A4 = "A4";
        public const String A5 = "A5";

        //Width and Height, conversion constants
        public const Int32 HTML_A3_WIDTH = 1123;
        /// <summary>
        /// createPDFFile passes these as the converter's web page width and height for the chosen
        /// format.
        /// </summary>
        public const Int32 HTML_A4_WIDTH = 794;
        public const Int32 HTML_A5_WIDTH = 559;
        public const Int32 HTML_A3_HEIGHT = 1428;
        public const Int32 HTML_A4_HEIGHT = 964;
        public const Int32 HTML_A5_HEIGHT = 635;
        /// <summary>
        /// Used only for meta-described boxes: width and height are divided by these and hpos and
        /// vpos multiplied; on A4 a width of 200 becomes 200 / 1.3345 = 149.87, truncated to 149.
        /// </summary>
        public const Double A4_WIDTH_CONST = 1.3345;
        public const Double A4_HEIGHT_CONST = 1.1449;
        public const Double A5_WIDTH_CONST = 1.3278;
        public const Double A5_HEIGHT_CONST = 1.0672;

        //Ink Properties
        public const Int32 INK_COLOR = 0x00000000;
        /// <summary>
        /// Passed to RenderBitmap as the ink color and pen width; the background color is given
        /// separately there.
        /// </summary>
        public const Single INK_WIDTH = 1.5f;


    }
}
