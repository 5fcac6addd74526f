/*
 * Loads TDX pages and turns pages in older formats into the generic Satmon 2 page XML before they
 * reach the page loader. LoadPage reads the root element name and its attributes to choose a path:
 * a PageDef with alpha elements is rebuilt by ConvertANDPage, a PageDef whose PageType is the old
 * plot type is run through ProcessStyleSheet's XSLT transform, and a Page of the GRD client type
 * is rebuilt by ConvertGRDPage. Each conversion first shows an information box and then calls the
 * LoadPage overload that takes a document, a page type and the source URI; every other file goes
 * to the base URI loader. GetPageType hands the shared lookup a resolver that maps the old plot
 * type name to Lineplot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Xsl;
using SatmonPageEditor.Models;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Project.TDX
{
    public class Project : ProjectBase
    {
        public Project()
        {
            // The base class field gets the object from TDX.Database.Instance, so parameter
            // lookups for this project go through that database.
            mDatabase = TDX.Database.Instance;
        }

        public override PageType.PageType GetPageType(string path)
        {
            // The shared lookup gets a resolver that maps the Satmon 1.4 plot type to Lineplot.
            return GetPageType(path, GetPageTypeImpl);
        }

        /// <summary>
        /// Used as the resolver for the shared lookup; only the exact old plot name is redirected,
        /// and every other string is resolved by the PageTypes registry.
        /// </summary>
        static PageType.PageType GetPageTypeImpl(string type)
        {
            if (IsSatmon14PlotPage(type))
            {
                return PageType.PageType.Lineplot;
            }
            else
            {
                return PageTypes.Instance.GetPageType(type);
            }
        }

        static bool IsSatmon14PlotPage(string type)
        {
            // The comparison is exact and case-sensitive, so "lineplot" matches but "Lineplot" or
            // "LinePlot" does not; LoadPage uses the same test on the PageType attribute.
            return type == "lineplot";
        }

        /// <summary>
        /// The order of checks matters: a PageDef holding alpha elements is treated as an
        /// alphanumeric page even if its PageType attribute also names the old plot type, and only
        /// then is the plot test made.
        /// </summary>
        public override PageBase LoadPage(Uri uri)
        {
            Dictionary<string, string> attributes = new();
            // The root element's attributes are collected into this dictionary, and the returned root name
            // picks the branch below.
            string pageClass = XmlUtils.GetXmlInfo(uri.LocalPath, attributes); // get root element and attributes
            // Root names are compared exactly, so only PageDef and Page roots can lead to a
            // conversion; any other root goes straight to the base loader.
            if (pageClass == "PageDef")
            {
                // check for a satmon 1.4 page
                HashSet<string> elmtSet = XmlUtils.GetElements(uri.LocalPath);
                // Element presence, not a root attribute, marks an old alphanumeric page; the test
                // uses the lowercase names fixedalpha and outputalpha.
                if (elmtSet.Contains("fixedalpha") || elmtSet.Contains("outputalpha"))
                {
                    // The notice is modal and comes before the file is parsed, so the user sees it
                    // even if loading or conversion then throws.
                    MessageBox.Show("The format of the page will be changed from Satmon 1.4 to the new Satmon 2 generic page format when the page is saved",
                                      "Satmon Page Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                    XmlDocument doc = new();
                    // The whole file is parsed here, so malformed XML surfaces as an XmlException
                    // from this call.
                    doc.Load(uri.LocalPath);
                    // The converter gets the path only for its signature; the page content comes
                    // from doc.
                    doc = ConvertANDPage(doc, uri.LocalPath);
                    // The converted document replaces the file's content, while the original URI
                    // is still passed along with it.
                    return LoadPage(doc, PageType.PageType.Alphanumeric, uri);
                }
                else if (attributes.ContainsKey("PageType") && IsSatmon14PlotPage(attributes["PageType"])) // test for plot page
                {
                    MessageBox.Show("The format of the page will be changed from Satmon 1.4 to the new Satmon 2 generic page format when the page is saved",
                                        "Satmon Page Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                    // always need stylesheet processing to get rid of the processing instruction
                    XmlDocument doc = new();
                    doc.Load(uri.LocalPath);
                    // When the file has no processing instruction, ProcessStyleSheet hands doc
                    // back unchanged; otherwise doc is reloaded from the transform output.
                    doc = ProcessStyleSheet(doc, uri);
                    return LoadPage(doc, PageType.PageType.Lineplot, uri);
                }
                else
                    return base.LoadPage(uri);
            }
            else if (pageClass == "Page")
            {
                // Both the key and an exact, case-sensitive match on the full type string are
                // needed; a Page with a missing or different type goes to the base loader.
                if (attributes.ContainsKey("type") && attributes["type"].Equals("HA.Satmon.S2K.S2K_Client.GRDPage"))
                {
                    MessageBox.Show("The format of the page will be changed from TSX Satmon to the new Satmon 2 generic page format when the page is saved",
                                        "Satmon Page Editor", MessageBoxButton.OK, MessageBoxImage.Information);

                    XmlDocument doc = new();
                    doc.Load(uri.LocalPath);
                    // The result is a new document built from doc; here the file path does matter,
                    // because the new title is derived from it.
                    doc = ConvertGRDPage(doc, uri.LocalPath);
                    return LoadPage(doc, PageType.PageType.Lineplot, uri);
                }
                else
                    return base.LoadPage(uri);
            }
            else
                return base.LoadPage(uri);
        }

        /// <summary>
        /// Finds the first top-level processing instruction, reads the stylesheet file name from
        /// its href, loads that XSL file from the executable's folder, runs it with the
        /// urn:satmonExt extension object, and loads the output back into doc, replacing its
        /// content. The transform reads its source from the file at uri, not from the in-memory
        /// doc, so changes made to doc before the call do not reach the stylesheet.
        /// </summary>
        public XmlDocument ProcessStyleSheet(XmlDocument doc, Uri uri)
        {
            // The XPath is evaluated from the document node, so it only matches instructions at
            // the top level, such as one placed before the root element.
            XmlNode node = doc.SelectSingleNode("processing-instruction()");

            // A file without such an instruction needs no stylesheet and is returned as it was
            // loaded.
            if (node == null)
                return doc;

            XslCompiledTransform xslTransform = new();

            // The href value may be in single or double quotes.
            string instruction = ((XmlProcessingInstruction)node).Data;

            // extract stylesheet filename
            string filename = instruction.Substring(instruction.IndexOf("href") + 4);
            // Keeps the text after the first quote of either kind; for Data type="text/xsl"
            // href="xsl/plot.xsl", the cut after href leaves ="xsl/plot.xsl", and this step gives
            // xsl/plot.xsl" with the closing quote still attached.
            filename = filename.Substring(filename.IndexOfAny("'\"".ToCharArray()) + 1);
            // Keeps the text up to the next quote, giving xsl/plot.xsl in the example; if no
            // closing quote follows, IndexOfAny returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            filename = filename.Substring(0, filename.IndexOfAny("'\"".ToCharArray()));

            // remove any directories from PI
            string stylesheet = string.Empty;
            // Any directory part is dropped and the file is looked for next to the assembly, so
            // "xsl/plot.xsl" and a bare "plot.xsl" both become "plot.xsl" in the executable's folder.
            int pos = filename.LastIndexOfAny("\\/".ToCharArray());
            // path will be relative to assembly directory
            stylesheet = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), filename.Substring(pos + 1));

            // When the name has no slash, LastIndexOfAny gives -1, so the cut above starts at 0
            // and keeps the whole name. A failed load is rethrown as a plain Exception naming the
            // resolved path; the original exception is not attached as an inner exception.
            try
            {
                xslTransform.Load(stylesheet);
            }
            catch (Exception)
            {
                throw new Exception("Could not load stylesheet " + stylesheet);
            }
            // Scripting for extended functions
            XsltArgumentList xslArg = new();
            // The stylesheet reaches the font and window measuring functions through the namespace
            // URI urn:satmonExt, so it must declare that URI to call them; a new object is made
            // for every transform.
            XSLTfuncs XSLTfunctions = new();
            xslArg.AddExtensionObject("urn:satmonExt", XSLTfunctions);

            // The output is buffered in memory so it can be parsed back into doc once the
            // transform has finished.
            MemoryStream outStream = new();
            try
            {
                System.Xml.XPath.XPathDocument document = new(uri.LocalPath);
                xslTransform.Transform(document, xslArg, outStream);
            }
            catch (Exception)
            {
                // Read failures and transform failures alike end up here and are reported with one
                // message naming both the page file and the stylesheet.
                throw new Exception("Could not transform document " + uri.LocalPath + " using stylesheet " + stylesheet);
            }

            // The stream must be rewound after writing; otherwise Load would start reading at the
            // end and find no root element.
            outStream.Position = 0;
            doc.Load(outStream);    // reload the document first time to get rid of processing instruction
            return doc;
        }

        /// <summary>
        /// Builds a new ANDPage document from an old PageDef. The root takes its title from PageID
        /// and Title, rows from Height and cols from Width; for example PageID P01 with Title Power
        /// gives "P01 - Power". Then every FixedAlpha element becomes a static text cell and every
        /// OutputAlpha element a parameter field, with all FixedAlpha cells written before any
        /// OutputAlpha. Attributes missing from the source come through as empty strings, because
        /// GetAttribute returns empty for absent names.
        /// </summary>
        static XmlDocument ConvertANDPage(XmlDocument inDoc, string inFile)
        {
            XmlDocument doc = new();
            XmlElement elmt = null;
            doc.LoadXml("<Page />");
            doc.DocumentElement.SetAttribute("title", inDoc.DocumentElement.GetAttribute("PageID") + " - " + inDoc.DocumentElement.GetAttribute("Title"));
            doc.DocumentElement.SetAttribute("type", "HA.Satmon.ANDPage");
            doc.DocumentElement.SetAttribute("rows", inDoc.DocumentElement.GetAttribute("Height"));
            doc.DocumentElement.SetAttribute("cols", inDoc.DocumentElement.GetAttribute("Width"));
            // GetElementsByTagName matches at any depth and is case-sensitive, so only elements
            // named exactly FixedAlpha are converted.
            foreach (XmlElement elem in inDoc.GetElementsByTagName("FixedAlpha"))
            {
                elmt = doc.CreateElement("FixedAlpha");
                elmt.SetAttribute("row", elem.GetAttribute("row"));
                elmt.SetAttribute("col", elem.GetAttribute("col"));
                elmt.SetAttribute("text", elem.GetAttribute("text"));
                string styleId = elem.GetAttribute("StyleID");
                // Two named styles map to fixed colours; any other StyleID, including none, falls
                // back to the element's own foreColor, which may itself be empty.
                string foreColor = styleId switch
                {
                    "NormalFA" => "Cyan",
                    "Mnemonic" => "Yellow",
                    _ => elem.GetAttribute("foreColor"),
                };
                elmt.SetAttribute("foreColor", foreColor);
                // Hotlink is copied under the lowercase name hotlink, and only when it is present,
                // so converted cells carry no empty hotlink attribute.
                if (elem.HasAttribute("Hotlink") == true)
                {
                    elmt.SetAttribute("hotlink", elem.GetAttribute("Hotlink"));
                }
                doc.DocumentElement.AppendChild(elmt);
            }
            foreach (XmlElement elem in inDoc.GetElementsByTagName("OutputAlpha"))
            {
                elmt = doc.CreateElement("OutputAlpha");
                elmt.SetAttribute("row", elem.GetAttribute("row"));
                elmt.SetAttribute("col", elem.GetAttribute("col"));
                elmt.SetAttribute("param", elem.GetAttribute("Param"));
                // Any showTail value other than "0" gives showTail="True" on the converted element.
                if (elem.HasAttribute("showTail") && elem.GetAttribute("showTail") != "0")
                {
                    elmt.SetAttribute("showTail", "True");
                }
                // An absent Length gives an empty len on the converted element.
                elmt.SetAttribute("len", elem.GetAttribute("Length"));
                string align = elem.GetAttribute("Alignment");
                // The alignment codes work like this: "0" means left, "6" means centre, and every
                // other value, including a missing attribute, means right.
                switch (align)
                {
                    case "0":
                        elmt.SetAttribute("align", "left");
                        break;
                    case "6":
                        elmt.SetAttribute("align", "centre");
                        break;
                    default:
                        elmt.SetAttribute("align", "right");
                        break;
                }
                // now tackle formats - fortunately a very restricted format set...
                string format = elem.GetAttribute("FormatStr").ToLower();
                // Matching is on the lowercased FormatStr. An empty or unlisted string sets
                // neither format nor precision. For Float, the precision is the number of digits
                // after the point, so "0.0000" gives 4, and "00.000" is treated like "0.000" with
                // 3.
                switch (format)
                {
                    case "":        // default
                        break;
                    // Both date formats become Time, with precision 0 for fulldate and 3 for
                    // fulldate_ms.
                    case "fulldate":
                        elmt.SetAttribute("format", "Time");
                        elmt.SetAttribute("precision", "0");
                        break;
                    case "0.000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "6");
                        break;
                    case "0.000e00":
                        elmt.SetAttribute("format", "Exponential");
                        elmt.SetAttribute("precision", "3");
                        break;
                    case "fulldate_ms":
                        elmt.SetAttribute("format", "Time");
                        elmt.SetAttribute("precision", "3");
                        break;
                    case "0.000000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "9");
                        break;
                    case "0.0000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "7");
                        break;
                    case "truefalse":
                        elmt.SetAttribute("format", "TrueFalse");
                        break;
                    case "00.000":
                    case "0.000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "3");
                        break;
                    case "0.0000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "4");
                        break;
                    case "octal":
                        elmt.SetAttribute("format", "Octal");
                        break;
                    case "onoff":
                        elmt.SetAttribute("format", "OnOff");
                        break;
                    case "yesno":
                        elmt.SetAttribute("format", "YesNo");
                        break;
                    case "0.0":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "1");
                        break;
                    case "hex":
                        elmt.SetAttribute("format", "Hex");
                        break;
                    case "0.00":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "2");
                        break;
                    // "0" and "0." both give a Float with no decimal places.
                    case "0":
                    case "0.":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "0");
                        break;
                    case "binary":
                    case "bin":
                        // Both spellings of binary get precision 8.
                        elmt.SetAttribute("format", "Binary");
                        elmt.SetAttribute("precision", "8");
                        break;
                    case "0.000000000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "12");
                        break;
                    case "0.00000000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "11");
                        break;
                    case "0.0000000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "10");
                        break;
                    case "0.00000000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "8");
                        break;
                    case "0.00000":
                        elmt.SetAttribute("format", "Float");
                        elmt.SetAttribute("precision", "5");
                        break;
                    case "enableddisabled":
                        elmt.SetAttribute("format", "EnabledDisabled");
                        break;
                };
                // The element is appended even when no format case matched, so an unknown format
                // only loses its formatting, not the field.
                doc.DocumentElement.AppendChild(elmt);
            }
            return doc;
        }

        /// <summary>
        /// Builds a GRDPage document from a TSX client page. The root copies height, width and
        /// timeDuration, and its title joins the file name without extension to the old title, so a
        /// file named Thermal.xml with title Temps gives "Thermal - Temps". Each Lineplot becomes a
        /// TimePlot, and each PlotLine inside it becomes a TimePlotLine child of that TimePlot.
        /// </summary>
        static XmlDocument ConvertGRDPage(XmlDocument inDoc, string inFile)
        {
            XmlDocument doc = new();
            XmlElement elmt = null;
            doc.LoadXml("<Page />");
            doc.DocumentElement.SetAttribute("title", Path.GetFileNameWithoutExtension(inFile) + " - " + inDoc.DocumentElement.GetAttribute("title"));
            doc.DocumentElement.SetAttribute("type", "HA.Satmon.GRDPage");
            doc.DocumentElement.SetAttribute("height", inDoc.DocumentElement.GetAttribute("height"));
            doc.DocumentElement.SetAttribute("width", inDoc.DocumentElement.GetAttribute("width"));
            doc.DocumentElement.SetAttribute("timeDuration", inDoc.DocumentElement.GetAttribute("timeDuration"));

            foreach (XmlElement elem in inDoc.GetElementsByTagName("Lineplot"))
            {
                // The plot element is appended to the root before its lines are added; the lines'
                // formats are set on it afterwards.
                elmt = doc.CreateElement("TimePlot");
                elmt.SetAttribute("yMin", elem.GetAttribute("yMin"));
                elmt.SetAttribute("yMax", elem.GetAttribute("yMax"));
                if (elem.HasAttribute("yScaleCaption"))
                {
                    elmt.SetAttribute("yScaleCaption", elem.GetAttribute("yScaleCaption"));
                }
                doc.DocumentElement.AppendChild(elmt);

                XmlElement parmElmt = null;
                // The search is scoped to this Lineplot, so each line lands under the TimePlot
                // built from its own plot.
                foreach (XmlElement parm in elem.GetElementsByTagName("PlotLine"))
                {
                    parmElmt = doc.CreateElement("TimePlotLine");
                    // Mnemonic, pointSymbol and lineColour are always written, and are empty if
                    // absent; legendText and showPointsOnly are written only when present.
                    parmElmt.SetAttribute("mnemonic", parm.GetAttribute("mnemonic"));
                    parmElmt.SetAttribute("pointSymbol", parm.GetAttribute("pointSymbol"));
                    parmElmt.SetAttribute("lineColour", parm.GetAttribute("lineColour"));
                    if (parm.HasAttribute("legendText"))
                    {
                        parmElmt.SetAttribute("legendText", parm.GetAttribute("legendText"));
                    }
                    if (parm.HasAttribute("showPointsOnly"))
                    {
                        parmElmt.SetAttribute("showPointsOnly", parm.GetAttribute("showPointsOnly"));
                    }
                    // A line's stringFormat sets the y-axis format on the parent TimePlot, not on
                    // the line itself. When several lines carry a format, the last one processed
                    // wins, and an unlisted value leaves whatever an earlier line set.
                    if (parm.HasAttribute("stringFormat"))
                    {
                        // The lowercased value uses the same table as the alphanumeric conversion,
                        // with Float precision equal to the digits after the point; the date
                        // formats have no case here, so they set nothing.
                        switch (parm.GetAttribute("stringFormat").ToLower())
                        {
                            case "0.000000000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "12");
                                break;
                            case "0.00000000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "11");
                                break;
                            case "0.0000000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "10");
                                break;
                            case "0.000000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "9");
                                break;
                            case "0.00000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "8");
                                break;
                            case "0.0000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "7");
                                break;
                            case "0.000000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "6");
                                break;
                            case "0.00000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "5");
                                break;
                            case "0.0000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "4");
                                break;
                            case "00.000":
                            case "0.000":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "3");
                                break;
                            case "0.00":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "2");
                                break;
                            case "0.0":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "1");
                                break;
                            case "0":
                            case "0.":
                                elmt.SetAttribute("yAxisFormat", "Float");
                                elmt.SetAttribute("yAxisPrecision", "0");
                                break;
                            case "hex":
                                elmt.SetAttribute("yAxisFormat", "Hex");
                                break;
                            case "octal":
                                elmt.SetAttribute("yAxisFormat", "Octal");
                                break;
                            case "binary":
                            case "bin":
                                elmt.SetAttribute("yAxisFormat", "Binary");
                                elmt.SetAttribute("yAxisPrecision", "8");
                                break;
                            case "0.000e00":
                                elmt.SetAttribute("yAxisFormat", "Exponential");
                                elmt.SetAttribute("yAxisPrecision", "3");
                                break;
                            case "onoff":
                                elmt.SetAttribute("yAxisFormat", "OnOff");
                                break;
                            case "yesno":
                                elmt.SetAttribute("yAxisFormat", "YesNo");
                                break;
                            case "truefalse":
                                elmt.SetAttribute("yAxisFormat", "TrueFalse");
                                break;
                            case "enableddisabled":
                                elmt.SetAttribute("yAxisFormat", "EnabledDisabled");
                                break;
                        }
                    }
                    // The line element is appended only after its format has been applied to the
                    // plot.
                    elmt.AppendChild(parmElmt);
                }
            }
            return doc;
        }
    }
}
