/*
 * A flag requirement made of id, key, value and popup strings, plus a Satisfied flag that Equals
 * ignores. Equality is exact on id, key and popup, while value may be a threshold written with a
 * plus sign.
 */
using System;

namespace Tyrant.Data
{
    public class TutorialFlagReq
    {
        public string ID { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public string Popup { get; set; }

        public bool Satisfied { get; set; }

        public override string ToString()
        {
            return string.Format("[TutorialFlagReq: ID={0}, Key={1}, Value={2}, Popup={3}]", new object[]
            {
                this.ID,
                this.Key,
                this.Value,
                this.Popup
            });
        }

        /// <summary>
        /// Either Value may carry "+" to mark a minimum: "3+" matches "5" since 5 &gt;= 3, but not
        /// "2". Unparseable text counts as 0, so "3+" against "4+" fails, and "+" accepts any
        /// non-negative number. When the values differ, a null Value on this side throws; a null on
        /// the other side throws only if this side has no "+".
        /// </summary>
        public override bool Equals(object obj)
        {
            TutorialFlagReq other = obj as TutorialFlagReq;
            if (other == null)
            {
                return false;
            }
            bool idMatches = this.ID == other.ID;
            bool keyMatches = this.Key == other.Key;
            bool valueMatches = this.Value == other.Value;
            if (!valueMatches)
            {
                if (this.Value.Contains("+"))
                {
                    int minimum = 0;
                    string minimumText = this.Value.Replace("+", string.Empty);
                    int.TryParse(minimumText, out minimum);
                    int value = 0;
                    int.TryParse(other.Value, out value);
                    valueMatches = (value >= minimum);
                }
                else if (other.Value.Contains("+"))
                {
                    int value = 0;
                    int.TryParse(this.Value, out value);
                    int minimum = 0;
                    string minimumText = other.Value.Replace("+", string.Empty);
                    int.TryParse(minimumText, out minimum);
                    valueMatches = (value >= minimum);
                }
            }
            bool popupMatches = this.Popup == other.Popup;
            return idMatches && keyMatches && valueMatches && popupMatches;
        }
    }
}
