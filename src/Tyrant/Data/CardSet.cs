/*
 * Card set record read from XML, adding an icon name and a visibility flag.
 */
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class CardSet : XmlObject
    {
        public string Icon { get; set; }

        public bool Visible { get; set; }
    }
}
