/*
 * Maps each cardSet child of the document root to a CardSet with id, name, icon and visibility.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardSetMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            // Only direct children of the root named cardSet are read, in document order.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("cardSet"))
            {
                list.Add(this.Map(node as XmlElement) as CardSet);
            }
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            return new CardSet
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
                Icon = element.NodeToString("picture"),
                Visible = element.NodeToBool("visible")
            };
        }
    }
}
