/*
 * A drop target for dragged unit thumbnails. During a drag it hides the thumbnail's frame slot if
 * hideOnDrag is set. On activation it sends `message`, with the thumbnail as argument, to `target`
 * when one is set, and then restores the frame slot.
 */
using UnityEngine;

public class DragTarget : MonoBehaviour
{
  public GameObject target;
  public string message;
  public bool hideOnDrag;

  public virtual void startDrag(UnitInfoThumbnail thumb)
  {
    thumb.FrameSlot.SetActive(!hideOnDrag);
  }

  public virtual void stopDrag(UnitInfoThumbnail thumb)
  {
    thumb.FrameSlot.SetActive(true);
  }

  public virtual void deactivate(UnitInfoThumbnail thumb)
  {
  }

  public virtual void activate(UnitInfoThumbnail thumb)
  {
    if (target != null)
    {
      // SendMessage calls the method with this name on the target object's components.
      target.SendMessage(message, thumb);
    }
    stopDrag(thumb);
  }

}
