using DorvaDex.Data;

namespace Tyrant.Data
{
    /// <summary>
    /// Base of the records read from the static XML data.
    /// </summary>
    public class XmlObject : DataObject
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
