/*
 * Turns a single XML element into a CardLevel with level, rarity, salvage, SP cost and an optional
 * item cost.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;


namespace Tyrant.Data
{
    public class CardLevelMapper : IDataMapper
    {
        /// <summary>
        /// Returns an empty list without reading doc, so CardLevel objects come only from
        /// Map(XmlElement).
        /// </summary>
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            CardLevel cardLevel = new CardLevel();
            cardLevel.Level = element.NodeToInt("level");
            cardLevel.Rarity = element.NodeToInt("rarity");
            cardLevel.Salvage = element.NodeToInt("salvage");
            cardLevel.SPCost = element.NodeToInt("sp_cost");
            XmlNode tokenCost = element.SelectSingleNode("token_cost");
            // Without a token_cost child, ItemCost keeps its default pair of item 0 and amount 0.
            if (tokenCost != null)
            {
                cardLevel.ItemCost = new KeyValuePair<int, int>(tokenCost.OwnAttributeToInt("item_id"), tokenCost.OwnAttributeToInt("amount"));
            }
            return cardLevel;
        }
    }
}
