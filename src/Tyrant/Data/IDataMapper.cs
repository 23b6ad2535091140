using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Data
{
    /// <summary>
    /// Turns a data document, or one of its elements, into records.
    /// </summary>
    public interface IDataMapper
    {
        List<XmlObject> Map(XmlDocument doc);

        XmlObject Map(XmlElement element);
    }
}
