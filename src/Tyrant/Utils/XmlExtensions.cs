/*
 * The Node and Attribute reads take a parent and a child element name. They look the child up with
 * the XmlNode indexer, which gives the first child element of that name or null, and pass it to an
 * Own read. The Own read turns the child's inner text or one of its attributes into the wanted
 * type.
 */
using System.Globalization;
using System.Xml;

namespace Tyrant.Utils
{
    /// <summary>
    /// Reads of child elements and attributes for the data mappers. A missing child gives the default,
    /// a missing attribute "" (or 0); the Own* reads accept a null node.
    /// </summary>
    public static class XmlExtensions
    {
        public static int NodeToInt(this XmlNode node, string name, int defaultValue = 0)
        {
            // The parent must not be null; only the looked-up child may be missing.
            return node[name].OwnNodeToInt(defaultValue);
        }

        public static string NodeToString(this XmlNode node, string name)
        {
            return node[name].OwnNodeToString(string.Empty);
        }

        public static bool NodeToBool(this XmlNode node, string name)
        {
            return ToBool(node[name].OwnNodeToString(string.Empty));
        }

        public static bool AttributeToBool(this XmlNode node, string name, string attribute)
        {
            return ToBool(node[name].OwnAttributeToString(attribute));
        }

        public static string AttributeToString(this XmlNode node, string name, string attribute)
        {
            return node[name].OwnAttributeToString(attribute);
        }

        public static XmlNodeList SelectAllNodes(this XmlNode node, string name)
        {
            return node.SelectNodes(name);
        }

        public static int OwnNodeToInt(this XmlNode node, int defaultValue)
        {
            int value;
            // Parsed with the invariant culture and NumberStyles.Integer, which allows surrounding
            // white space and a leading sign. For example, " -42 " gives -42, while "4.2" or an
            // empty text gives defaultValue.
            return node != null && int.TryParse(node.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static string OwnNodeToString(this XmlNode node, string defaultValue)
        {
            return node == null ? defaultValue : node.InnerText;
        }

        public static int OwnAttributeToInt(this XmlNode node, string attribute)
        {
            return node.OwnAttributeToString(attribute).ToInt();
        }

        public static string OwnAttributeToString(this XmlNode node, string attribute)
        {
            XmlAttribute a = node == null || node.Attributes == null ? null : node.Attributes[attribute];
            return a == null ? string.Empty : a.Value;
        }

        private static bool ToBool(string text)
        {
            text = text.Trim();
            // After trimming, only "1" or "true" in any letter case counts as true; "yes", "0" and
            // a missing node or attribute all give false.
            return text == "1" || text.ToLowerInvariant() == "true";
        }
    }
}
