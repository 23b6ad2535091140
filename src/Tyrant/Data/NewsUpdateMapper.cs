/*
 * Maps each update child of the document root to a NewsUpdate with id, date, title, picture and
 * text.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class NewsUpdateMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("update"))
            {
                list.Add(this.Map(node as XmlElement) as NewsUpdate);
            }
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            return new NewsUpdate
            {
                ID = element.NodeToInt("id"),
                Date = element.NodeToString("date"),
                Title = element.NodeToString("title"),
                Picture = element.NodeToString("Picture"),
                Text = element.NodeToString("text")
            };
        }
    }
}
