using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Data
{
    /// <summary>
    /// Parses XML text once with mapper M and serves the records. Without text SelectAll is null.
    /// </summary>
    public class StaticDataProvider<T, M> where T : XmlObject where M : IDataMapper, new()
    {
        private List<T> _items;

        public StaticDataProvider(string xmlData)
        {
            if (string.IsNullOrEmpty(xmlData))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);
            _items = new M().Map(doc).ConvertAll(o => o as T);
        }

        public List<T> SelectAll()
        {
            return _items;
        }

        public T FindByID(int id)
        {
            return _items == null ? null : _items.Find(o => o.ID == id);
        }
    }
}
