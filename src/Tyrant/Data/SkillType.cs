/*
 * Display, animation and sound settings for one skill type, keyed by the string SkillTypeID rather
 * than the numeric ID.
 */
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class SkillType : XmlObject
    {
        public string SkillTypeID { get; set; }

        public string Desc { get; set; }

        public string Anim { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// Derived from Icon by appending " 1", so "armor" gives "armor 1" and a null Icon gives "
        /// 1".
        /// </summary>
        public string IconLarge
        {
            get
            {
                return this.Icon + " 1";
            }
        }

        public int Order { get; set; }

        public bool AnimFlipY { get; set; }

        public string TargetAnim { get; set; }

        public string LoopAnim { get; set; }

        public string Sound { get; set; }

        public string CardValueCost { get; set; }

        public string CardValuePassive { get; set; }
    }
}
