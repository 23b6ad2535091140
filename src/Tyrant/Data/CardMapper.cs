/*
 * Reads the unit elements of an XML document into Card objects. Each card gets a stats list whose
 * first entry comes from the unit element itself. Each further entry comes from an upgrade child,
 * built by loadCardLevel from the entry before it. A level therefore inherits any attack, health,
 * cost and skills it does not list. maxLevel ends as the highest upgrade level seen.
 */
using DorvaDex.Data;
using System;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> result = new List<XmlObject>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("unit"))
            {
                Card item = this.Map(node as XmlElement) as Card;
                result.Add(item);
            }
            return result;
        }

        public XmlObject Map(XmlElement element)
        {
            Card card = new Card();
            card.ID = element.NodeToInt("id");
            // Starts at 1 so a card with no upgrades reports one level.
            card.maxLevel = 1;
            card.Name = element.NodeToString("name");
            card.Picture = element.NodeToString("picture");
            card.BundleID = element.NodeToInt("asset_bundle");
            card.MeshName = element.NodeToString("mesh");
            card.Rarity = element.NodeToInt("rarity");
            card.Fusion = element.NodeToInt("fusion_level", 0);
            card.IsInfantry = (element.NodeToInt("infantry", 0) > 0);
            card.IsHero = (element.NodeToInt("hero_unit", 0) > 0);
            card.AttackType = element.NodeToInt("attack_type");
            // A zero or negative attack type is forced to 1.
            if (card.AttackType <= 0)
            {
                card.AttackType = 1;
            }
            card.CardTypes = new List<int>();
            // Adds one integer per type child in document order, with 0 as the fallback passed to
            // the reader.
            foreach (XmlNode node in element.SelectAllNodes("type"))
            {
                card.CardTypes.Add(node.OwnNodeToInt(0));
            }
            card.CardSet = element.NodeToInt("set");
            List<CardLevelStats> list = new List<CardLevelStats>();
            // Seed for the base level only: any fields the unit element leaves out fall back to
            // attack 0, health 0 and cost 1.
            CardLevelStats cardLevelStats = new CardLevelStats
            {
                Attack = 0,
                Health = 0,
                Cost = 1
            };
            cardLevelStats = this.loadCardLevel(element, cardLevelStats);
            list.Add(cardLevelStats);
            // Each upgrade is built from the previous entry, not from the base, so values chain:
            // if the base attack is 2, upgrade one sets 4 and upgrade two omits attack, upgrade
            // two also gets 4.
            foreach (XmlNode upgrade in element.SelectAllNodes("upgrade"))
            {
                cardLevelStats = this.loadCardLevel(upgrade, cardLevelStats);
                list.Add(cardLevelStats);
                // Only upgrades are compared here; the base entry's Level is not, since maxLevel
                // already starts at 1.
                if (cardLevelStats.Level > card.maxLevel)
                {
                    card.maxLevel = cardLevelStats.Level;
                }
            }
            card.stats = list;
            return card;
        }

        /// <summary>
        /// Builds one level from element, falling back to lastLevel for attack, health and cost;
        /// Level itself falls back to 1, not to the previous level.
        /// </summary>
        protected CardLevelStats loadCardLevel(XmlNode element, CardLevelStats lastLevel)
        {
            CardLevelStats cardLevelStats = new CardLevelStats();
            cardLevelStats.Level = element.NodeToInt("level", 1);
            cardLevelStats.Attack = element.NodeToInt("attack", lastLevel.Attack);
            cardLevelStats.Health = element.NodeToInt("health", lastLevel.Health);
            cardLevelStats.Cost = element.NodeToInt("cost", lastLevel.Cost);
            cardLevelStats.Skills = new List<CardSkill>();
            foreach (XmlNode node in element.SelectAllNodes("skill"))
            {
                CardSkill cardSkill = new CardSkill
                {
                    SkillID = node.OwnAttributeToString("id"),
                    X = node.OwnAttributeToInt("x"),
                    S = node.OwnAttributeToString("s")
                };
                cardLevelStats.Skills.Add(cardSkill);
                // A blitz skill forces this level's cost to 0 even if a cost is given; later
                // levels then inherit 0 unless they list their own cost.
                if (cardSkill.SkillID == "blitz")
                {
                    cardLevelStats.Cost = 0;
                }
            }
            // Carries over earlier skills that this level does not relist, and a relisted skill
            // keeps only the new entry. For example, previous armor x2 and strike x1 plus an
            // upgrade listing armor x3 give armor x3 and strike x1.
            foreach (CardSkill lastSkill in lastLevel.Skills)
            {
                bool relisted = false;
                foreach (CardSkill skill in cardLevelStats.Skills)
                {
                    if (skill.SkillID == lastSkill.SkillID)
                    {
                        relisted = true;
                    }
                }
                if (!relisted)
                {
                    cardLevelStats.Skills.Add(lastSkill);
                }
            }
            // Puts inherited and new skills into one order by the value getSkillOrder returns;
            // List.Sort is not stable, so skills with equal order may swap.
            cardLevelStats.Skills.Sort((CardSkill i1, CardSkill i2) => Managers.Card.getSkillOrder(i1.SkillID).CompareTo(Managers.Card.getSkillOrder(i2.SkillID)));
            return cardLevelStats;
        }
    }
}
