/*
 * Holds the program's two external steps and an HTML search: capturing one handwritten signature
 * through the FLSIGCTLLib and FlSigCaptLib controls, converting a saved HTML file into a PDF/A
 * document with SelectPdf, and collecting the elements whose attribute equals a given value. The
 * class has no fields, so its calls are independent of one another. Main calls findNodes first,
 * then takeSignature once per match, then createPDFFile once on the edited HTML.
 */
using System;
using System.Collections.Generic;
using FLSIGCTLLib; //SigCtl
using FlSigCaptLib; //DynamicCapture, DynamicCaptureResult,
using HtmlAgilityPack; //HtmlDocument

//Version 1.0
//Command line  signature  and create a signed PDF file.
namespace GetSignature
{
    public class Signature
    {
        //take signature signature method
        public SigObj takeSignature(string who, string why, string what="")
        {            
            System.Console.WriteLine(ConstData.StartSignature);

            try {
                // A new control pair is made on each call, so every capture starts empty; after
                // Capture returns, the result is read from sigCtl.Signature.
                SigCtl sigCtl = new FLSIGCTLLib.SigCtl();
                DynamicCapture dc = new FlSigCaptLib.DynamicCapture();
                DynamicCaptureResult dcRet = dc.Capture(sigCtl, who, why, what);
                // Only DynCaptOK returns the signature; every other result prints its message and
                // falls through to the null return.
                if (dcRet == FlSigCaptLib.DynamicCaptureResult.DynCaptOK)
                {
                
                    System.Console.WriteLine(ConstData.SignatureCaptured);

                    return (SigObj)sigCtl.Signature;
                }
                else
                {
                    switch (dcRet)
                    {
                        case FlSigCaptLib.DynamicCaptureResult.DynCaptCancel:
                            System.Console.WriteLine(ConstData.SignatureCancelled);
                            break;

                        case FlSigCaptLib.DynamicCaptureResult.DynCaptError:
                           System.Console.WriteLine(ConstData.NoServiceAvailable);
                            break; 

                        case FlSigCaptLib.DynamicCaptureResult.DynCaptPadError:
                            System.Console.WriteLine(ConstData.DeviceError);
                            break;

                        default:
                            System.Console.WriteLine(ConstData.UnexpectedError);
                            break;
                    }
                }
           }
           catch
           {
               // Any exception while creating the controls or capturing is reported as
               // InterfaceNotReady, and the method also returns null.
               System.Console.WriteLine(ConstData.InterfaceNotReady);
           }

            return null;
        }

        //create PDF file
        public void createPDFFile(string sourceFilePath, string destinationFilePath, string author = "", string title = "", string pageFormat = ConstData.A4)
        {
            //HTML to PDF converter
            SelectPdf.HtmlToPdf htmlToPdfConverter = new SelectPdf.HtmlToPdf();

            //pdf page params
            int height = 0;
            int width = 0;
            // An unknown page string, lowercase names included, falls to A4 here, whereas Main's
            // meta branch rejects it.
            switch (pageFormat)
            {
                case ConstData.A3:
                    htmlToPdfConverter.Options.PdfPageSize = SelectPdf.PdfPageSize.A3;
                    height = ConstData.HTML_A3_HEIGHT;
                    width = ConstData.HTML_A3_WIDTH;
                    break;

                case ConstData.A5:
                    htmlToPdfConverter.Options.PdfPageSize = SelectPdf.PdfPageSize.A5;
                    height = ConstData.HTML_A5_HEIGHT;
                    width = ConstData.HTML_A5_WIDTH;
                    break;

                default:
                    htmlToPdfConverter.Options.PdfPageSize = SelectPdf.PdfPageSize.A4;
                    height = ConstData.HTML_A4_HEIGHT;
                    width = ConstData.HTML_A4_WIDTH;
                    break;
            }


            //PDF page params              
            htmlToPdfConverter.Options.WebPageWidth = width; //pdf Width
            htmlToPdfConverter.Options.WebPageHeight = height; //pdf higth
            htmlToPdfConverter.Options.AutoFitWidth = SelectPdf.HtmlToPdfPageFitMode.AutoFit;
            htmlToPdfConverter.Options.AutoFitHeight = SelectPdf.HtmlToPdfPageFitMode.AutoFit;
            htmlToPdfConverter.Options.WebPageFixedSize = true;
            htmlToPdfConverter.Options.MarginLeft = 40;
            htmlToPdfConverter.Options.MarginTop = 40;


            //PDF Informations
            htmlToPdfConverter.Options.PdfDocumentInformation.Author = author;
            htmlToPdfConverter.Options.PdfDocumentInformation.Title = title;
            // DateTime.Today gives the current date with the time at midnight.
            htmlToPdfConverter.Options.PdfDocumentInformation.CreationDate = DateTime.Today;


            //PDF Standard 
            htmlToPdfConverter.Options.PdfStandard = SelectPdf.PdfStandard.PdfA;

           // PDF
            SelectPdf.PdfDocument pdf = htmlToPdfConverter.ConvertUrl(sourceFilePath);

            //save the PDF.
            try
            {
                // ConvertUrl receives the local file path. Only the save is guarded, and any
                // failure there is reported as the file being in use, with exit code 6.
                pdf.Save(destinationFilePath);
            }
            catch
            {
                System.Console.WriteLine(ConstData.DestinationFileInUse);
                Environment.Exit(6);
            }
        }

        //find HMTL node method
        //return the list of child node which match the value of name in HTML tag
        //example, <tag name="value">   ... </tag>
        //in our case, es. <meta name="who" > or <div name="why">
        public List<HtmlNode> findNodes(HtmlNode node, string name, string value)
        {
            List<HtmlNode> nodes = new List<HtmlNode>();

            // The search starts with node's children, so node itself is never matched, even if it
            // carries the attribute.
            searchHtmlTag(node, name, value, nodes);
    
            return nodes;
        }

        private void searchHtmlTag(HtmlNode node, string name, string value, List<HtmlNode> nodes)
        {
            foreach (HtmlNode childNode in node.ChildNodes)
            {
                // The attribute value must equal value exactly, a case-sensitive match; an element
                // without the attribute is skipped.
                if ((childNode.Attributes != null) && (childNode.Attributes[name] != null) && childNode.Attributes[name].Value == value)
                {
                       nodes.Add(childNode);
                }


                // Depth-first pre-order: a match is added before its descendants are searched, so
                // the list follows document order and includes nested matches.
                if (childNode.HasChildNodes)
                    searchHtmlTag(childNode, name, value, nodes);

            }
        }
    }
}
