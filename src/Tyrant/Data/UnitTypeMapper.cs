/*
 * Maps each unit_type child of the document root to a UnitType carrying id, name and image.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class UnitTypeMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("unit_type"))
            {
                // Only direct children of the root named unit_type are read, in document order.
                list.Add(this.Map(node as XmlElement) as UnitType);
            }
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            return new UnitType
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
                Image = element.NodeToString("image")
            };
        }
    }
}
