/*
 * Highlight entry in a tutorial step; ToString shows only ID and leaves Entity out.
 */
namespace Tyrant.Data
{
    public class TutorialHighlight
    {
        public string ID { get; set; }

        public string Entity { get; set; }

        public override string ToString()
        {
            return string.Format("[TutorialHighlight: ID={0}]", this.ID);
        }
    }
}
