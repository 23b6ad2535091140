/*
 * Card definition built by CardMapper from XML. It holds identity, art, rarity and a list of
 * per-level stats whose first entry is the base level. Rarity is turned into two differently
 * worded labels and into a sort key. Skills are read back from the stats list, either for one list
 * position or merged across all levels. Name starts empty, and the list properties stay null until
 * a mapper sets them.
 */
using System;
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class Card : XmlObject
    {
        public Card()
        {
            this.Name = string.Empty;
        }

        public string Picture { get; set; }

        public int BundleID { get; set; }

        public string MeshName { get; set; }

        public int Reserve { get; set; }


        public int Rarity { get; set; }

        public int Fusion { get; set; }

        public List<int> CardTypes { get; set; }

        public int CardSet { get; set; }

        public int AttackType { get; set; }

        public bool IsInfantry { get; set; }

        public bool IsHero { get; set; }

        public List<CardLevelStats> stats { get; set; }

        public int maxLevel { get; set; }

        /// <summary>
        /// A card counts as a commander purely by ID: 1000 is not one, but 1001 is.
        /// </summary>
        public bool IsCommander
        {
            get
            {
                return this.ID > 1000 ;
            }
        }

        public string RarityDescription
        {
            get
            {
                // Rarity 1 to 6 map to lowercase labels; anything else, including 0, gives "???".
                switch (this.Rarity)
                {
                    case 1:
                        return "common";
                    case 2:
                        return "uncommon";
                    case 3:
                        return "rare";
                    case 4:
                        return "legendary";
                    case 5:
                        return "mythic";
                    case 6:
                        return "vindicator";
                    default:
                        return "???";
                }
            }
        }

        public string RarityDescriptionCamelCase
        {
            get
            {
                // Uses the same 1 to 6 range as RarityDescription but different wording: 2 is
                // "Rare" here instead of "uncommon", and 3 is "Epic" instead of "rare".
                switch (this.Rarity)
                {
                    case 1:
                        return "Common";

                    case 2:
                        return "Rare";

                    case 3:
                        return "Epic";

                    case 4:
                        return "Legendary";

                    case 5:
                        return "Mythic";

                    case 6:
                        return "Vindicator";

                    default:
                        return "???";
                }
            }
        }

        public int SortField
        {
            get
            {
                // Groups cards by rarity first and then by ID, as long as IDs stay below 100000;
                // for example, rarity 3 and ID 1234 give 301234.
                return Rarity * 100000 + ID;
            }
        }

        public override string ToString()
        {
            return base.ToString() + string.Format("[Card: ID={0}, Picture={1},]", this.ID + string.Empty, this.Picture);
        }

        /// <summary>
        /// Linear search that returns the first stats entry whose Level equals level, or null if
        /// none matches; it throws if stats was never set.
        /// </summary>
        public CardLevelStats getLevel(int level)
        {
            foreach (CardLevelStats cardLevelStats in this.stats)
            {
                if (cardLevelStats.Level == level)
                {
                    return cardLevelStats;
                }
            }
            return null;
        }

        public List<string> GetSkills(int? level = null)
        {
            List<string> list = new List<string>();
            // With a level, the value is used as a list position in stats, not matched against
            // Level, so 0 is the base entry and an index past the end throws.
            if (level != null)
            {
                foreach (CardSkill cardSkill in this.stats[level.Value].Skills)
                {
                    list.Add(cardSkill.SkillID);
                }
                return list;
            }
            // Without a level, collects the skill IDs of every level in first-seen order and skips
            // duplicates.
            foreach (CardLevelStats cardLevelStats in this.stats)
            {
                foreach (CardSkill cardSkill in cardLevelStats.Skills)
                {
                    if (!list.Contains(cardSkill.SkillID))
                    {
                        list.Add(cardSkill.SkillID);
                    }
                }
            }
            return list;
        }
    }
}
