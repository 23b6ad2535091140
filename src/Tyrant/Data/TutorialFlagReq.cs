using System;

namespace Tyrant.Data
{
    /// <summary>
    /// A flag check; Equals lets a value ending in "+" act as a minimum.
    /// </summary>
    public class TutorialFlagReq
    {
        public string ID { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public string Popup { get; set; }

        /// <summary>
        /// Not read by Equals, so it does not affect matching.
        /// </summary>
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
        /// GetHashCode is not overridden, so these should not be used as hash keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            TutorialFlagReq tutorialFlagReq = obj as TutorialFlagReq;
            if (tutorialFlagReq == null)
            {
                return false;
            }
            bool flag = this.ID == tutorialFlagReq.ID;
            bool flag2 = this.Key == tutorialFlagReq.Key;
            bool flag3 = this.Value == tutorialFlagReq.Value;
            if (!flag3)
            {
                // A value like "3+" matches any other value that parses to 3 or more, for example
                // "5". Unparseable numbers count as 0.
                if (this.Value.Contains("+"))
                {
                    int num = 0;
                    string s = this.Value.Replace("+", string.Empty);
                    int.TryParse(s, out num);
                    int num2 = 0;
                    int.TryParse(tutorialFlagReq.Value, out num2);
                    flag3 = (num2 >= num);
                }
                else if (tutorialFlagReq.Value.Contains("+"))
                {
                    int num3 = 0;
                    int.TryParse(this.Value, out num3);
                    int num4 = 0;
                    string s2 = tutorialFlagReq.Value.Replace("+", string.Empty);
                    int.TryParse(s2, out num4);
                    flag3 = (num3 >= num4);
                }
            }
            bool flag4 = this.Popup == tutorialFlagReq.Popup;
            return flag && flag2 && flag3 && flag4;
        }
    }
}
