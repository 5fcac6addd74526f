/*
 * Reads XML files forward-only with XmlTextReader, with namespaces off, whitespace skipped and no
 * resolver. GetXmlInfo returns the first element's name and can collect its attributes.
 * GetElements returns every distinct element name in lower case. Each method closes its reader in
 * finally, even when reading throws.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace SatmonPageEditor.Utils
{
    public static class XmlUtils
    {
        public static string GetXmlInfo(string path,
            IDictionary<string, string> rootElementAttributes)
        {
            XmlTextReader reader = new XmlTextReader(path);
            try
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // Without a resolver, external resources such as DTDs are not loaded.
                reader.XmlResolver = null;
                // With namespace handling off, a prefixed name like "a:b" comes back whole as
                // reader.Name.
                reader.Namespaces = false;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string rootElement = reader.Name;

                        // The method returns at the first element; its attributes are collected
                        // only when a dictionary is given.
                        if (rootElementAttributes != null)
                        {
                            for (int i = 0; i < reader.AttributeCount; i++)
                            {
                                reader.MoveToAttribute(i);
                                // Dictionary.Add throws ArgumentException if the key is already
                                // present, for example when the caller passes a non-empty
                                // dictionary.
                                rootElementAttributes.Add(reader.Name, reader.Value);
                            }
                        }

                        return rootElement;
                    }
                }

                // Reached only when the reader ends without meeting any element.
                return null;
            }
            finally
            {
                reader.Close();
            }
        }

        public static HashSet<string> GetElements(string path)
        {
            HashSet<string> result = new HashSet<string>();
            XmlTextReader reader = new XmlTextReader(path);
            try
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.XmlResolver = null;
                reader.Namespaces = false;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ToLower uses the current culture, and the set keeps one entry per name,
                        // so "Page" and "page" count once.
                        result.Add(reader.Name.ToLower());
                    }
                }

                return result;
            }
            finally
            {
                reader.Close();
            }
        }
    }
}
