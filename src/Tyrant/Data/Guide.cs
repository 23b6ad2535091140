using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class Guide : XmlObject
    {


        /// <summary>
        /// Flags that start the guide; compared with TutorialFlagReq.Equals.
        /// </summary>
        public List<TutorialFlagReq> Triggers { get; set; }


        public List<TutorialStep> Steps { get; set; }
    }



}
