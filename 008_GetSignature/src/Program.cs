/*
 * Turns an HTML file into a signed PDF from the command line. Main parses the options, checks the
 * source file and the destination folder, then finds each element whose chosen attribute has the
 * chosen value and captures one signature for each match through Signature.takeSignature. Each
 * signature is rendered to a temporary PNG in the destination folder and linked by an img element,
 * placed either in the matched element or in a new positioned div on a page element that a meta
 * tag describes. The edited HTML is saved next to those images and converted with
 * Signature.createPDFFile, and then the temporary files are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FLSIGCTLLib; //SigCtl
using FlSigCaptLib; //DynamicCapture, DynamicCaptureResult,
using System.IO; //File


using HtmlAgilityPack; //HTML Agiligty


namespace GetSignature
{
    class Program
    {
        /// <summary>
        /// Exit codes: 0 after the help text or on success, 1 for bad or missing arguments, 2 when
        /// a holder lacks who or why or a capture fails, 3 for a missing source, 4 for a missing
        /// destination folder, 5 for an unwritable folder, 6 for a bad page format or a failed PDF
        /// save.
        /// </summary>
        static void Main(string[] args)
        {
            //check parameters
            if (args.Length == 0)
                {
                    //parameters error
                    System.Console.WriteLine(ConstData.SintaxError);
                    Environment.Exit(1);
                }


            //Guide
            if((args[0] == "-h") || (args[0] == "--help"))
                {
                    // Help is recognized only as the first argument; the switch below has no case
                    // for -h.
                    System.Console.WriteLine(ConstData.ProgamUsage);
                    Environment.Exit(0);
                }


            //Initialize the variables
            String sourceFilePath = ""; //Source file path
            String sourceFileName = ""; //Source file name
            String destinationFilePath = ""; //Destination file path
            String destinationFileName = ""; //Destination file name
            String tagName = ConstData.DefaultTagName;
            String tagValue = ConstData.DefaultTagValue;
            String pageFormat = ConstData.A4;
            String author = "";
            String title = ConstData.DefaultTitle;
            Boolean delSource = false;


            //check the parameters
            for (int i = 0; i < args.Length; i++)
            {
                // Values are not skipped: every argument, values included, is tested against the
                // cases, and words with no case are ignored. When an option is repeated, its last
                // value wins.
                switch (args[i])
                {
                    case "-in": //Source file path
                    case "--inputFile":
                         // Splits the full path at the platform separator; the last piece is the file
                         // name and the rest is the folder, so a bare name is taken in the current folder.
                         // Given C:\in\doc.html this gives doc.html and C:\in\, with its trailing
                         // separator kept. Replace removes every occurrence of the name, not only the last one.
                         if (i + 1 == args.Length) { System.Console.WriteLine(ConstData.TagLost); Environment.Exit(1); }
                         String sourceFullPath = Path.GetFullPath(args[i + 1]);
                            String[] sourceParts = sourceFullPath.Split(Path.DirectorySeparatorChar);
                            sourceFileName = sourceParts[sourceParts.Length - 1];
                            sourceFilePath = sourceFullPath.Replace(sourceFileName, "");
                        break;

                   case "-out" :  //Destination file path
                    case "--outputFile":
                            if (i + 1 == args.Length) { System.Console.WriteLine(ConstData.TagLost); Environment.Exit(1); }
                            // Split the same way as -in; a destination given here skips the
                            // default-name step below, so its name is used as given and .pdf is
                            // not added.
                            String destinationFullPath = Path.GetFullPath(args[i+1]);
                            String[] destinationParts = destinationFullPath.Split(Path.DirectorySeparatorChar);
                            destinationFileName = destinationParts[destinationParts.Length-1];
                            destinationFilePath = destinationFullPath.Replace(destinationFileName, "");

                        break;

                   case "-ds":
                    case "--delSource":
                        delSource=true;
                        break;


                    //Tag Name and Value
                    case "-tn":
                    case "--tagName":
                        // The following word becomes the value; if there is none, TagLost is
                        // printed and the exit code is 1.
                        if (i + 1 < args.Length){ tagName = args[i+1];}
                        else
                        {
                            System.Console.WriteLine(ConstData.TagLost);
                            Environment.Exit(1);
                        }
                        break;

                   case "-tv":
                    case "--tagValue":
                        if (i + 1 < args.Length) { tagValue = args[i + 1]; }
                        else
                        {
                            System.Console.WriteLine(ConstData.TagLost);
                            Environment.Exit(1);
                        }
                        break;

                    //Page
                    case "-p":
                    // Single-dash long forms -page and -author are accepted alongside the short
                    // and double-dash forms.
                    case "-page":
                    case "--page":
                        if (i + 1 < args.Length) { pageFormat = args[i + 1]; }
                        else
                        {
                            System.Console.WriteLine(ConstData.TagLost);
                            Environment.Exit(1);
                        }
                        break;

                    //Author name
                    case "-a":
                    case "-author":
                    case "--author":
                        if (i + 1 < args.Length) { author = args[i + 1]; }
                        else
                        {
                            System.Console.WriteLine(ConstData.TagLost);
                            Environment.Exit(1);
                        }
                        break;

                    //Title
                    case "-t":
                    case "--title":
                        if (i + 1 < args.Length) { title = args[i + 1]; }
                        else
                        {
                            System.Console.WriteLine(ConstData.TagLost);
                            Environment.Exit(1);
                        }
                        break;
                }
            }
            
            //check if input file path has been set
            if (sourceFilePath == "")
            {
                // sourceFilePath is empty only when -in was never given, because a full path
                // always has a folder part.
                System.Console.WriteLine(ConstData.SintaxError);
                Environment.Exit(1); //SintaxError
                
            }


            //check destination file, if don't exsist , destination file path = source file path
            if (destinationFilePath == "")
            {
                // With no -out, the PDF goes next to the source, with the source's last extension
                // replaced by pdf.
                destinationFilePath = sourceFilePath;
                // "report.v2.html" splits into report, v2, html and becomes report.v2.pdf; a name
                // with no dot, such as "doc", gets a dot added first, splits into doc and an empty
                // part, and becomes doc.pdf.
                String[] nameParts = (sourceFileName.Contains(".") ? sourceFileName : sourceFileName + ".").Split('.');
                nameParts[nameParts.Length - 1] = "pdf";
                destinationFileName = "";

                // Rejoins every part but the last with the dots that Split removed.
                for (int i = 0; i < nameParts.Length - 1; i++)
                {
                    destinationFileName = destinationFileName + (i > 0 ? "." : "") + nameParts[i];
                }
                destinationFileName = destinationFileName + "." + nameParts[nameParts.Length - 1];

            }

            // Echoes the settings in effect, defaults included, before any file is touched.
            System.Console.WriteLine();
            System.Console.WriteLine(ConstData.SourcePath + sourceFilePath);
            System.Console.WriteLine(ConstData.SourceFile + sourceFileName);
            System.Console.WriteLine(ConstData.DestinationPath + destinationFilePath);
            System.Console.WriteLine(ConstData.DestinationFileName + destinationFileName);
            System.Console.WriteLine(ConstData.TagName + tagName);
            System.Console.WriteLine(ConstData.TagValue  + tagValue);
            System.Console.WriteLine(ConstData.PageSize + pageFormat);
            System.Console.WriteLine(ConstData.Author + author);
            System.Console.WriteLine(ConstData.Title + title);
            System.Console.WriteLine(ConstData.DelSource + (delSource ? "YES" : "NO")); 
            System.Console.WriteLine();


            //test file exsistence
            if (!File.Exists(sourceFilePath + "\\" + sourceFileName))
            {
                // Exit 3 when the joined source path does not name an existing file.
                System.Console.WriteLine(ConstData.SourceFileNotExsist);
                Environment.Exit(3);

            }

            //test destination path and permissions
            if (!Directory.Exists(destinationFilePath))
            {
                // The destination folder must already exist; it is not created.
                System.Console.WriteLine(ConstData.DestinationFolderNotExsist);
                Environment.Exit(4);
            }

            //test if destination folder is writable
            try
            {
                // Verify that we can create, open and  read from a file in the directory.
                FileStream fs = File.Create(destinationFilePath + ConstData.TmpTestFileName);
                // The probe file is closed before it is deleted, so its own open handle cannot
                // block the Delete.
                fs.Close();
                File.Delete(destinationFilePath + ConstData.TmpTestFileName);
            }
            catch (UnauthorizedAccessException)
            {
                // Only an access denial maps to exit 5; other exceptions from the probe propagate
                // out of Main.
                System.Console.WriteLine(ConstData.DestinationFolderNotWritable);
                Environment.Exit(5);
            }

            /*---------------------------------------
             * Create PDF file
             * ---------------------------------------
            */


            //Signature object
            Signature signature = new Signature();

            //html agiligty object
            HtmlDocument htmlDoc = new HtmlDocument();
            // The source is read as UTF-8 (or as its byte order mark says), and again in the
            // charset it declares, if it declares one.
            htmlDoc.Load(sourceFilePath + "\\" + sourceFileName, System.Text.Encoding.UTF8); //open source file
            if (htmlDoc.DeclaredEncoding != null) htmlDoc.Load(sourceFilePath + "\\" + sourceFileName, htmlDoc.DeclaredEncoding);

            //Find the node
            List<HtmlAgilityPack.HtmlNode> nodes = signature.findNodes(htmlDoc.DocumentNode, tagName, tagValue);
            // j numbers the images tmpimg0.png, tmpimg1.png and so on, one per matched node; the
            // img src uses only the file name, so it resolves next to the temporary HTML saved in
            // the same folder.
            int j = 0;

            // Kept so that every image made can be deleted after the PDF is written.
            List<String> tmpImageFilePathList = new List<string>(); //list tmp image files
            // nodes is in document order, and divs added inside this loop are not in it, so they
            // are never visited.
            foreach (HtmlNode node in nodes)
            {
                //who, why and what parameters
                System.Console.WriteLine();
                String who = "";
                String why = "";
                String what = "";

                //node dimensions
                int height = 0;
                int width = 0;

                HtmlNode hNode;
                // A meta tag describes a box instead of being one; its content holds #-separated
                // key:value pairs, such as
                // who:Client#why:Approval#width:200#height:80#hpos:100#vpos:300#pag:2. Unknown
                // keys are ignored, and pag defaults to 1.
                if (node.Name == "meta")
                {
                    //position
                    int hpos = 0;
                    int vpos = 0;
                    int pag = 1;

                    string[] pairs = node.GetAttributeValue("content", "").Split('#');
                     foreach (String pair in pairs)
                     {
                         string[] keyValue = pair.Split(':');
                         // Text after a second colon is dropped, since only keyValue[1] is read;
                         // int.Parse throws on a non-numeric size or position.
                         if (keyValue[0] == "who") { who = keyValue[1]; }
                         if (keyValue[0] == "why") { why = keyValue[1]; }
                         if (keyValue[0] == "what") { what = keyValue[1]; }
                         if (keyValue[0] == "height") { height = int.Parse(keyValue[1]); }
                         if (keyValue[0] == "width") { width = int.Parse(keyValue[1]); }
                         if (keyValue[0] == "hpos") { hpos = int.Parse(keyValue[1]); }
                         if (keyValue[0] == "vpos") { vpos = int.Parse(keyValue[1]); }
                         if (keyValue[0] == "pag") { pag = int.Parse(keyValue[1]); }
                     }

                     // Only A4 and A5 are handled here, so any other value, A3 included, exits
                     // with 6. On A4, height 80 becomes 69, and vpos 300 becomes 343 - 69 + 30 =
                     // 304, which shifts the box up by its own scaled height; hpos 100 becomes
                     // 133.
                     if (pageFormat == ConstData.A5)
                     {
                         width = (int)(width / ConstData.A5_WIDTH_CONST);
                         height = (int)(height / ConstData.A5_HEIGHT_CONST);
                         vpos = (int)(vpos * ConstData.A5_HEIGHT_CONST) - height + 30;
                         hpos = (int)(hpos * ConstData.A5_WIDTH_CONST);
                     }
                     else if (pageFormat == ConstData.A4)
                     {
                         width = (int)(width / ConstData.A4_WIDTH_CONST);
                         height = (int)(height / ConstData.A4_HEIGHT_CONST);
                         vpos = (int)(vpos * ConstData.A4_HEIGHT_CONST) - height + 30;
                         hpos = (int)(hpos * ConstData.A4_WIDTH_CONST);
                     }
                     else
                     {
                         System.Console.WriteLine(ConstData.PageFormatError);
                         Environment.Exit(6);
                     }

                     hNode = htmlDoc.CreateElement("div");
                     // Page holders are elements whose class attribute is exactly "page"; pag
                     // counts them from 1 in document order.
                     List<HtmlNode> ns = signature.findNodes(htmlDoc.DocumentNode, "class", "page");
                     ns[pag - 1].AppendChild(hNode);

                     // The scaled height is not written into the style, but it still sets the
                     // rendered image's height below.
                     hNode.SetAttributeValue("style", "top:" + vpos + "; left:" + hpos.ToString() + "; width:" + width + "; height:;");

                }
                else
                {
                    // Any other tag becomes the signature holder itself and must carry non-empty
                    // who and why attributes. Its size comes from its inline style, from entries
                    // like height:80px or height: 80px.
                    hNode = node;
                    who = hNode.GetAttributeValue("who", "");
                    why = hNode.GetAttributeValue("why", "");
                    what = hNode.GetAttributeValue("what", "");


                    if (who == "")
                    {
                        System.Console.WriteLine(ConstData.WhoNotFound);
                        Environment.Exit(2);
                    }

                    if (why == "")
                    {
                        System.Console.WriteLine(ConstData.WhyNotFound);
                        Environment.Exit(2);
                    }

                    // An entry without a colon, such as the empty text after a trailing semicolon,
                    // matches neither key; int.Parse accepts surrounding spaces, so " 80" parses,
                    // but "80%" throws.
                    foreach (string style in node.GetAttributeValue("style", "").Split(';'))
                    {
                        string[] styleTmp = style.Split(':');
                        if (styleTmp[0].Trim() == "height") height = int.Parse(styleTmp[1].Replace("px", ""));
                        if (styleTmp[0].Trim() == "width") width = int.Parse(styleTmp[1].Replace("px", ""));
                    }


                }

                //take signature

                SigObj signatureOjb = signature.takeSignature(who, why, what);

                // On null, takeSignature has already printed the reason; Main exits with 2 before
                // saving, and images made for earlier nodes stay in the folder.
                if (signatureOjb != null)
                {

                    //create a temporary image of the signature
                    String tmpImageFilePath = destinationFilePath + "tmpimg" + j + ".png";
                    tmpImageFilePathList.Add(tmpImageFilePath);
                    // Drawn at the box's width and height; the flags ask for a 32-bit color PNG
                    // with a transparent background, written to the given path.
                    signatureOjb.RenderBitmap(tmpImageFilePath, width, height, "image/png", ConstData.INK_WIDTH, ConstData.INK_COLOR, 0xFFFFFF, -1, -1, RBFlags.RenderEncodeData | RBFlags.RenderColor32BPP | RBFlags.RenderBackgroundTransparent | RBFlags.RenderOutputFilename);

                    System.Console.WriteLine(ConstData.SignatureImmageCreated);

                    HtmlNode imgNode = htmlDoc.CreateElement("img");
                    imgNode.SetAttributeValue("src", "tmpimg" + j + ".png");
                    // The img becomes a child of the holder: the new div for a meta tag, or the
                    // matched element itself otherwise.
                    hNode.ChildNodes.Add(imgNode);

                    System.Console.WriteLine(ConstData.SignatureImmageAdded);
                }
                else
                {
                    Environment.Exit(2);
                }

                j = j + 1;
            }

            System.Console.WriteLine();


            //save temporary html file
            String tmpHtmlFilePath = destinationFilePath + ConstData.DefaultHtmlFileName;
             // Written in the charset the document declares; without one, in UTF-8, which the
             // converter reads it in.
             htmlDoc.Save(tmpHtmlFilePath, htmlDoc.DeclaredEncoding ?? System.Text.Encoding.UTF8);

             System.Console.WriteLine(ConstData.TmpHtmlFileSaved);

             //create PDF file
             signature.createPDFFile(tmpHtmlFilePath, destinationFilePath + destinationFileName, author, title, pageFormat);


                // Reached only if createPDFFile did not exit, since a failed save ends the process
                // there.
                System.Console.WriteLine(ConstData.PDFFileCreated);

            //Delete source file
             if (delSource)
             {
                 // Folder and name are joined directly here, relying on the trailing separator
                 // that the folder keeps from argument parsing.
                 System.IO.File.Delete(sourceFilePath + sourceFileName);

                 System.Console.WriteLine(ConstData.DeleteSourceFile);
             }


            //delete temporary signature and HTML file
             foreach (String tmpFile in tmpImageFilePathList)
             {
                 // Cleanup runs only on this success path; every earlier exit leaves any temporary
                 // files in place.
                 System.IO.File.Delete(tmpFile);
             }

             System.IO.File.Delete(tmpHtmlFilePath);


             System.Console.WriteLine(ConstData.DeleteTemporaryFiles);

            
            //Good job man!      
             Environment.Exit(0);
        }
    }
}
