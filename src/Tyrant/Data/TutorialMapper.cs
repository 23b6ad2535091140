/*
 * Reads the tutorial elements of an XML document into Tutorial objects. Each tutorial gets
 * completion flags and a list of steps holding speech lines, a confirm flag, flag requirements,
 * arrows and highlights. The static getSpeechLines and getSpeechLine turn message children into
 * MissionSpeechLine objects. GuideMapper also calls them, so changes to them reach guides too.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;
using UnityEngine;


namespace Tyrant.Data
{
	public class TutorialMapper : IDataMapper
	{
		public List<XmlObject> Map(XmlDocument doc)
		{
			List<XmlObject> list = new List<XmlObject>();
			// A null document or a missing root element gives an empty list.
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
			// Completion flags come only from flagreq children of the first completion element,
			// with each attribute copied as raw text.
			foreach (XmlNode completionNode in element.SelectSingleNode("completion").SelectAllNodes("flagreq"))
			{
				TutorialFlagReq condition = new TutorialFlagReq
				{
					ID = completionNode.OwnAttributeToString("id"),
					Key = completionNode.OwnAttributeToString("key"),
					Value = completionNode.OwnAttributeToString("value"),
					Popup = completionNode.OwnAttributeToString("popup")
				};
				tutorial.Completion.Add(condition);
			}
			tutorial.Steps = new List<TutorialStep>();
			// Steps stay in document order, and the loop casts each step node to XmlElement.
			foreach (XmlElement stepElement in element.SelectAllNodes("step"))
			{
				TutorialStep tutorialStep = new TutorialStep();
				tutorialStep.ID = stepElement.NodeToInt("step_id");
				// Each step's speech comes from every line under every message child.
				tutorialStep.Messages = TutorialMapper.getSpeechLines(stepElement, "message");
				tutorialStep.MessageConfirmRequired = stepElement.NodeToBool("confirm");
				tutorialStep.Requirements = new List<TutorialFlagReq>();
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
					TutorialHighlight highlight = new TutorialHighlight
					{
						ID = highlightNode.OwnAttributeToString("id")
					};
					tutorialStep.Highlights.Add(highlight);
				}
				tutorial.Steps.Add(tutorialStep);
			}
			return tutorial;
		}

		/// <summary>
		/// Reads one line element through its named children, passing a fallback to each reader: a
		/// fixed commander string, 0 for is_enemy, -1 for move_camera and empty text for the rest.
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
		/// Flattens lines in document order across all children named tag; two message elements
		/// with two lines and one line give three entries.
		/// </summary>
		public static List<MissionSpeechLine> getSpeechLines(XmlElement element, string tag)
		{
			List<MissionSpeechLine> list = new List<MissionSpeechLine>();
			foreach (XmlNode node in element.SelectAllNodes(tag))
			{
				foreach (XmlElement line in node.SelectAllNodes("line"))
				{
					list.Add(TutorialMapper.getSpeechLine(line));
				}
			}
			return list;

		}
	}
}
