/*
 * Reads the guide elements of an XML document into Guide objects. Each guide gets trigger flags
 * from its trigger element and a list of steps. Each step holds speech lines built by
 * TutorialMapper.getSpeechLines, a confirm flag, flag requirements, arrows and highlights. The
 * step parsing matches TutorialMapper.Map field for field, so a change to the step format needs
 * both.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class GuideMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            // A null document, or one without a root element, gives an empty list rather than an
            // exception.
            if (doc == null || doc.DocumentElement == null)
            {
                return list;
            }
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("guide"))
            {
                list.Add(this.Map(node as XmlElement) as Guide);
            }
            return list;
        }

        public XmlObject Map(XmlElement element)
        {
            Guide guide = new Guide();
            guide.ID = element.NodeToInt("id");
            guide.Name = element.NodeToString("name");
            guide.Triggers = new List<TutorialFlagReq>();
            // Trigger flags come only from flagreq children of the first trigger element, with
            // every attribute copied as raw text.
            foreach (XmlNode triggerNode in element.SelectSingleNode("trigger").SelectAllNodes("flagreq"))
            {
                TutorialFlagReq trigger = new TutorialFlagReq
                {
                    ID = triggerNode.OwnAttributeToString("id"),
                    Key = triggerNode.OwnAttributeToString("key"),
                    Value = triggerNode.OwnAttributeToString("value"),
                    Popup = triggerNode.OwnAttributeToString("popup")
                };
                guide.Triggers.Add(trigger);
            }
            guide.Steps = new List<TutorialStep>();
            // Steps keep document order, and the loop casts each step node to XmlElement.
            foreach (XmlElement stepElement in element.SelectAllNodes("step"))
            {
                TutorialStep tutorialStep = new TutorialStep();
                tutorialStep.ID = stepElement.NodeToInt("step_id");
                // Speech lines are flattened from every line under every message child, in
                // document order.
                tutorialStep.Messages = TutorialMapper.getSpeechLines(stepElement, "message");
                tutorialStep.MessageConfirmRequired = stepElement.NodeToBool("confirm");
                tutorialStep.Requirements = new List<TutorialFlagReq>();
                // Requirements are the step's own flagreq children, separate from the guide's
                // triggers, and read the same four attributes.
                foreach (XmlNode flagNode in stepElement.SelectAllNodes("flagreq"))
                {
                    TutorialFlagReq requirement = new TutorialFlagReq
                    {
                        ID = flagNode.OwnAttributeToString("id"),
                        Key = flagNode.OwnAttributeToString("key"),
                        Value = flagNode.OwnAttributeToString("value"),
                        Popup = flagNode.OwnAttributeToString("popup")
                    };
                    tutorialStep.Requirements.Add(requirement);
                }
                tutorialStep.Arrows = new List<TutorialArrow>();
                foreach (XmlNode arrowNode in stepElement.SelectAllNodes("arrow"))
                {
                    // HasTarget later reports whether target_id produced a non-empty string.
                    TutorialArrow arrow = new TutorialArrow
                    {
                        ID = arrowNode.OwnAttributeToString("id"),
                        TargetID = arrowNode.OwnAttributeToString("target_id")
                    };
                    tutorialStep.Arrows.Add(arrow);
                }
                tutorialStep.Highlights = new List<TutorialHighlight>();
                foreach (XmlNode highlightNode in stepElement.SelectAllNodes("highlight"))
                {
                    // Only the id is read, so Entity on TutorialHighlight stays unset.
                    TutorialHighlight highlight = new TutorialHighlight
                    {
                        ID = highlightNode.OwnAttributeToString("id")
                    };
                    tutorialStep.Highlights.Add(highlight);
                }
                guide.Steps.Add(tutorialStep);
            }
            return guide;
        }
    }
}
