/*
 * Maps each skillType child of the document root to a SkillType. Text fields come from child
 * elements, and extra values come from attributes on the anim and cardValue elements.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class SkillTypeMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("skillType"))
            {
                list.Add(this.Map(node as XmlElement) as SkillType);
            }
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            return new SkillType
            {
                SkillTypeID = element.NodeToString("id"),
                Name = element.NodeToString("name"),
                Icon = element.NodeToString("icon"),
                Desc = element.NodeToString("desc"),
                Anim = element.NodeToString("anim"),
                Order = element.NodeToInt("order", 0),
                AnimFlipY = element.AttributeToBool("anim", "flipY"),
                TargetAnim = element.NodeToString("target_anim"),
                LoopAnim = element.NodeToString("loop_anim"),
                Sound = element.NodeToString("sound"),
                CardValueCost = element.AttributeToString("cardValue", "cost"),
                CardValuePassive = element.AttributeToString("cardValue", "passive")
            };
        }
    }
}
