/*
 * A data object from XmlObject that adds an image string.
 */
using DorvaDex.Data;


namespace Tyrant.Data
{
    public class UnitType : XmlObject
    {
        public UnitType() { }

        public string Image
        {
            get;
            set;
        }
    }
}
