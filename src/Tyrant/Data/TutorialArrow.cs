/*
 * An arrow in a tutorial step with its own id and an optional target id; HasTarget is false when
 * TargetID is null or empty.
 */
namespace Tyrant.Data
{
    public class TutorialArrow
    {
        public string ID { get; set; }

        public string TargetID { get; set; }

        public bool HasTarget
        {
            get
            {
                return !string.IsNullOrEmpty(this.TargetID);
            }
        }

        public override string ToString()
        {
            return string.Format("[TutorialArrow: ID={0}, TargetID={1}]", this.ID, this.TargetID);
        }
    }
}
