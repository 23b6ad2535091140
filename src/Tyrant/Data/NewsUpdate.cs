/*
 * A news entry read from XML, with date, title, picture and text kept as strings; ToString prints
 * these four but not ID or Name.
 */
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class NewsUpdate : XmlObject
    {
        public string Date { get; set; }

        public string Title { get; set; }

        public string Picture { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return string.Format("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", new object[]{Date, Title, Picture, Text} );
        }
    }
}
