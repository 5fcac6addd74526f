/*
 * Collects the distinct parameter names a page definition refers to, with one method for each page
 * kind. Each method uses a dictionary with null values as a set, so repeated names collapse, and
 * returns its keys as a list. Only the synoptics indexer uses the path: it finds an SVG file named
 * by the page's svg attribute, next to the page file, and streams it. If that SVG file does not
 * exist, the list comes back empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace SatmonPageEditor.Utils {
	public static class IndexUtils {
		public static List<string> IndexAndPage(XmlDocument doc, string path) {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (XmlNode node in doc.DocumentElement.GetElementsByTagName("OutputAlpha")) {
				dict[node.Attributes["param"].Value] = null;
			}
			return new List<string>(dict.Keys);
		}

        public static List<string> IndexProcPage(XmlDocument doc, String path)
        {
			Dictionary<String, Object> dict = new Dictionary<string, object>();
			foreach (XmlNode node in doc.DocumentElement.GetElementsByTagName("LeanProcEntry"))
            {
				XmlAttribute attr = node.Attributes["param"];
				// Unlike the other indexers, entries with no param attribute are skipped instead
				// of being read.
				if (attr != null) {
					dict[attr.Value] = null;
				}
            }
            return new List<String>(dict.Keys);
        }

		public static List<string> IndexGrdPage(XmlDocument doc, string path) {
		Dictionary<string, object> dict = new Dictionary<string, object>();

		XmlElement el = doc.DocumentElement;
			foreach (XmlNode node in el.GetElementsByTagName("TimePlotLine")) {
				dict[node.Attributes["mnemonic"].Value] = null;
			}
			// Both axes are added, so a name plotted against itself is still listed once.
			foreach (XmlNode node in el.GetElementsByTagName("ParametricPlotLine")) {
				dict[node.Attributes["xmnemonic"].Value] = null;
				dict[node.Attributes["ymnemonic"].Value] = null;
			}
			foreach (XmlNode node in el.GetElementsByTagName("PolarPlotLine")) {
				dict[node.Attributes["rmnemonic"].Value] = null;
				dict[node.Attributes["psimnemonic"].Value] = null;
			}
			return new List<string>(dict.Keys);
		}

		public static List<string> IndexSynopticsPage(XmlDocument doc, string path) {
			Dictionary<string, object> dict = new Dictionary<string, object>();

			// Find the SVG file out there which we can load this from
			string synopticSvg = doc.DocumentElement.GetAttribute("svg");
			// For a page at "C:\p\page.xml" with svg="s.svg", this gives "C:\p\s.svg".
			string svgPath = Path.Combine(Path.GetDirectoryName(path), synopticSvg);
			if (File.Exists(svgPath)) {
				using XmlTextReader tr = new XmlTextReader(svgPath) { WhitespaceHandling = WhitespaceHandling.None, XmlResolver = null, Namespaces = false };
				FindSynopticsParameters(tr, dict);
            }

			return new List<string>(dict.Keys);
		}

		private static void FindSynopticsParameters(XmlTextReader reader, Dictionary<string, object> parameters) {
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.HasAttributes) {
						Dictionary<string, string> attributes = new Dictionary<string, string>();
						reader.MoveToFirstAttribute();
						do {
							attributes[reader.Name] = reader.Value;
						} while (reader.MoveToNextAttribute());
						if (attributes.ContainsKey("v:lbl")) {
							string val = null;
							attributes.TryGetValue("v:val", out val);
							if (val != null) {
								// The match is unanchored and greedy, so "VT2(A)" adds "A" and
								// "VT3(a(b))" adds "a(b)". Type digits outside 1–5 add nothing.
								Match m = Regex.Match(val, @"VT(?<type>[1-5])\((?<value>.*)\)");
								if (m.Success) {
									val = m.Groups["value"].Value;
									parameters[val] = null;
								}
							}
						}
					}
				}
			}
		}
	}
}
