/*
 * Data holder for one mission with no behavior of its own. It stores picture and map names, a
 * location id, a completion count and an X and Y position. It also holds XP, energy, money and
 * item values, a commander id and a deck of cards. The rest are a required mission id, combat
 * background and monster names with an X-flip flag, and a destination id. The two constants are
 * fixed integer ids.
 */
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class Mission : XmlObject
    {
        public const int GRASSLANDS_ID = 2;

        public const int CONKLIN_ID = 3;

        public string Picture { get; set; }

        public string Map { get; set; }

        public int LocationID { get; set; }

        public int NumToComplete { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int XP { get; set; }

        public int Energy { get; set; }

        public int Money { get; set; }

        public int ItemID { get; set; }

        public int CommanderID { get; set; }

        public int MissionType { get; set; }

        public string Banter { get; set; }

        public List<Card> Deck { get; set; }

        public int ReqMissionID { get; set; }

        public string CombatBG { get; set; }

        public string Monster { get; set; }

        public bool FlipMonsterX { get; set; }

        public int DestinationID { get; set; }
    }
}
