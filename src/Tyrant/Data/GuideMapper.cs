using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    /// <summary>
    /// Maps "guide" elements into guides with trigger flags and tutorial-style steps.
    /// </summary>
    public class GuideMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> list = new List<XmlObject>();
            // A null document or one without a root yields an empty list instead of throwing.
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
            // Each guide must have a trigger element; SelectSingleNode returns null when it is
            // absent.
            foreach (XmlNode element2 in element.SelectSingleNode("trigger").SelectAllNodes("flagreq"))
            {
                TutorialFlagReq item = new TutorialFlagReq
                {
                    ID = element2.OwnAttributeToString("id"),
                    Key = element2.OwnAttributeToString("key"),
                    Value = element2.OwnAttributeToString("value"),
                    Popup = element2.OwnAttributeToString("popup")
                };
                guide.Triggers.Add(item);
            }
            guide.Steps = new List<TutorialStep>();
            // Step children are cast to XmlElement, so only element nodes are expected here.
            foreach (XmlElement element3 in element.SelectAllNodes("step"))
            {
                TutorialStep tutorialStep = new TutorialStep();
                tutorialStep.ID = element3.NodeToInt("step_id");
                // Speech lines are parsed by the shared tutorial helper, so guide and tutorial
                // messages use one format.
                tutorialStep.Messages = TutorialMapper.getSpeechLines(element3, "message");
                tutorialStep.MessageConfirmRequired = element3.NodeToBool("confirm");
                tutorialStep.Requirements = new List<TutorialFlagReq>();
                foreach (XmlNode element4 in element3.SelectAllNodes("flagreq"))
                {
                    TutorialFlagReq item2 = new TutorialFlagReq
                    {
                        ID = element4.OwnAttributeToString("id"),
                        Key = element4.OwnAttributeToString("key"),
                        Value = element4.OwnAttributeToString("value"),
                        Popup = element4.OwnAttributeToString("popup")
                    };
                    tutorialStep.Requirements.Add(item2);
                }
                tutorialStep.Arrows = new List<TutorialArrow>();
                foreach (XmlNode element5 in element3.SelectAllNodes("arrow"))
                {
                    TutorialArrow item3 = new TutorialArrow
                    {
                        ID = element5.OwnAttributeToString("id"),
                        TargetID = element5.OwnAttributeToString("target_id")
                    };
                    tutorialStep.Arrows.Add(item3);
                }
                tutorialStep.Highlights = new List<TutorialHighlight>();
                foreach (XmlNode element6 in element3.SelectAllNodes("highlight"))
                {
                    TutorialHighlight item4 = new TutorialHighlight
                    {
                        ID = element6.OwnAttributeToString("id")
                    };
                    tutorialStep.Highlights.Add(item4);
                }
                guide.Steps.Add(tutorialStep);
            }
            return guide;
        }
    }
}
