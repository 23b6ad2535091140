/*
 * Upgrade data for one card level and rarity: salvage, SP cost and an item cost pair of item id
 * and amount.
 */
using DorvaDex.Data;
using System.Collections.Generic;

namespace Tyrant.Data
{
    public class CardLevel : XmlObject
    {
        public int Level { get; set; }

        public int Rarity { get; set; }

        public int Salvage { get; set; }

        public int SPCost { get; set; }

        public KeyValuePair<int, int> ItemCost { get; set; }
    }
}
