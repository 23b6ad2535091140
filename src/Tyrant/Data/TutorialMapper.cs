using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;
using UnityEngine;


namespace Tyrant.Data
{
	/// <summary>
	/// Maps "tutorial" elements; step parsing matches GuideMapper, but completion flags replace
	/// triggers.
	/// </summary>
	public class TutorialMapper : IDataMapper
	{
		public List<XmlObject> Map(XmlDocument doc)
		{
			List<XmlObject> list = new List<XmlObject>();
			if (doc == null || doc.DocumentElement == null)
			{
				return list;
			}
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("tutorial"))
			{
				list.Add(this.Map(node as XmlElement) as Tutorial);
			}
			return list;
		}


		public XmlObject Map(XmlElement element)
		{
			Tutorial tutorial = new Tutorial();
			tutorial.ID = element.NodeToInt("id");
			tutorial.Name = element.NodeToString("name");
			tutorial.Completion = new List<TutorialFlagReq>();
			// A tutorial without a completion element gets a null from SelectSingleNode.
			foreach (XmlNode node in element.SelectSingleNode("completion").SelectAllNodes("flagreq"))
			{
				TutorialFlagReq item = new TutorialFlagReq
				{
					ID = node.OwnAttributeToString("id"),
					Key = node.OwnAttributeToString("key"),
					Value = node.OwnAttributeToString("value"),
					Popup = node.OwnAttributeToString("popup")
				};
				tutorial.Completion.Add(item);
			}
			tutorial.Steps = new List<TutorialStep>();
			foreach (XmlElement element2 in element.SelectAllNodes("step"))
			{
				TutorialStep tutorialStep = new TutorialStep();
				tutorialStep.ID = element2.NodeToInt("step_id");
				tutorialStep.Messages = TutorialMapper.getSpeechLines(element2, "message");
				tutorialStep.MessageConfirmRequired = element2.NodeToBool("confirm");
				tutorialStep.Requirements = new List<TutorialFlagReq>();
				foreach (XmlNode node2 in element2.SelectAllNodes("flagreq"))
				{
					TutorialFlagReq item2 = new TutorialFlagReq
					{
						ID = node2.OwnAttributeToString("id"),
						Key = node2.OwnAttributeToString("key"),
						Value = node2.OwnAttributeToString("value"),
						Popup = node2.OwnAttributeToString("popup")
					};
					tutorialStep.Requirements.Add(item2);
				}
				tutorialStep.Arrows = new List<TutorialArrow>();
				foreach (XmlNode node3 in element2.SelectAllNodes("arrow"))
				{
					TutorialArrow item3 = new TutorialArrow
					{
						ID = node3.OwnAttributeToString("id"),
						TargetID = node3.OwnAttributeToString("target_id")
					};
					tutorialStep.Arrows.Add(item3);
				}
				tutorialStep.Highlights = new List<TutorialHighlight>();
				foreach (XmlNode node4 in element2.SelectAllNodes("highlight"))
				{
					TutorialHighlight item4 = new TutorialHighlight
					{
						ID = node4.OwnAttributeToString("id")
					};
					tutorialStep.Highlights.Add(item4);
				}
				tutorial.Steps.Add(tutorialStep);
			}
			return tutorial;
		}

		/// <summary>
		/// Missing children fall back to defaults: a fixed commander id, not an enemy, camera -1
		/// and empty strings.
		/// </summary>
		public static MissionSpeechLine getSpeechLine(XmlElement element)
		{
			MissionSpeechLine missionSpeechLine = new MissionSpeechLine
			{
				CommanderID = element["commander"].OwnNodeToString("elia"),
				isEnemy = (element["is_enemy"].OwnNodeToInt(0) > 0),
				Speech = element["text"].OwnNodeToString(string.Empty)
			};
			missionSpeechLine.CameraPosition = element["move_camera"].OwnNodeToInt(-1);
			missionSpeechLine.Skill = element["skill"].OwnNodeToString(string.Empty);
			missionSpeechLine.Icon = element["icon"].OwnNodeToString(string.Empty);
			missionSpeechLine.IconName = element["icon_label"].OwnNodeToString(string.Empty);
			return missionSpeechLine;
		}

		/// <summary>
		/// Flattens the line children of every tag element, in document order, into one list.
		/// </summary>
		public static List<MissionSpeechLine> getSpeechLines(XmlElement element, string tag)
		{
			List<MissionSpeechLine> list = new List<MissionSpeechLine>();
			foreach (XmlNode node in element.SelectAllNodes(tag))
			{
				foreach (XmlElement element2 in node.SelectAllNodes("line"))
				{
					list.Add(TutorialMapper.getSpeechLine(element2));
				}
			}
			return list;

		}
	}
}
