/*
 * Stats of a card at one level: level number, attack, health, cost and skills; Skills starts as an
 * empty list so mappers can add to it directly.
 */
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class CardLevelStats : XmlObject
    {
        public CardLevelStats()
        {
            this.Skills = new List<CardSkill>();
        }

        public int Level { get; set; }

        public int Attack { get; set; }

        public int Health { get; set; }

        public int Cost { get; set; }

        public List<CardSkill> Skills { get; set; }
    }
}
