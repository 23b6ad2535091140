/*
 * A tutorial record: flag conditions stored as Completion and an ordered list of steps.
 */
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class Tutorial : XmlObject
    {
        public List<TutorialFlagReq> Completion { get; set; }

        public List<TutorialStep> Steps { get; set; }
    }
}
