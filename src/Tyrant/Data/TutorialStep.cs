/*
 * Holds one tutorial step: its messages, flag requirements, arrows and highlights, and whether a
 * confirmation is needed and given. Map has an empty body, so the JSON constructor leaves every
 * property at its default.
 */
using System.Collections.Generic;
using DorvaDex.Data;


namespace Tyrant.Data
{
    public class TutorialStep : XmlObject
    {
        public TutorialStep() { }

        public TutorialStep(JSONObject json)
        {
            Map(json);
        }

        public List<MissionSpeechLine> Messages
        {
            get;
            set;
        }

        public int StepID
        {
            get;
            set;
        }

        public bool MessageConfirmRequired
        {
            get;
            set;
        }

        public List<TutorialFlagReq> Requirements
        {
            get;
            set;
        }

        public List<TutorialArrow> Arrows
        {
            get;
            set;
        }

        public List<TutorialHighlight> Highlights
        {
            get;
            set;
        }

        public bool MessageConfirmed
        {
            get;
            set;
        }

        public void Map(JSONObject json) { }

        /// <summary>
        /// True only when each requirement reports Satisfied. An empty list gives true, and a null
        /// Requirements makes the foreach throw.
        /// </summary>
        public bool PreReqSatisfied
        {
            get
            {
                foreach (var flagReq in Requirements)
                    if (!flagReq.Satisfied)
                        return false;

                return true;
            }
        }

        override public string ToString()
        {
            // ID comes from the XmlObject base; the lists print through their own ToString.
            return string.Format("[TutorialStep: ID={0}, Confirm={1}, Requirements={2}, Arrows={3}, Highlights={4}]", ID, MessageConfirmRequired, Requirements, Arrows, Highlights);
        }
    }
}
