/*
 * Spins the object at a slow idle speed and lets a drag that starts on HitBox set the spin speed.
 * The drag callbacks set isRotating and rotationAngle, and Update clamps, decays and applies that
 * speed each frame.
 */
using UnityEngine;

/// <summary>Rotate object based on mouse drag</summary>
public class DragRotation : MonoBehaviour
{
  public Collider HitBox;
  
  private bool isRotating;
  private float rotationAngle = 0f;
  
  public Vector3 RotateAbout = new Vector3( 0f, 1f, 0f);
  public float BaseRotationSpeed = -0.3f;
  public float MaxRotationSpeed = 5.0f;
  public float DragSpeedModifier = 0.1f;
  public float DragFalloff = 0.1f;
  
	void Start ()
    {
	}
  
	void Update ()
    {
      if(isRotating)
      {
        rotationAngle = Mathf.Clamp(rotationAngle, -MaxRotationSpeed, MaxRotationSpeed);
        // Falloff is per frame, not scaled by time: from -2 with DragFalloff 0.1, the spin stops
        // after 20 frames without a new drag move.
        rotationAngle = Mathf.MoveTowards(rotationAngle, 0f, DragFalloff);
      }
      else
      {
        rotationAngle = Mathf.MoveTowards(rotationAngle, BaseRotationSpeed, DragFalloff);
      }

      transform.RotateAround(transform.up, rotationAngle * Time.deltaTime);
	}
  
  void OnEnable()
  {
    FingerGestures.OnDragBegin += onDragBegin;
    FingerGestures.OnDragMove += onDragMove;
    FingerGestures.OnDragEnd += onDragEnd;
  }

  void onDragBegin(Vector2 fingerPos, Vector2 startPos)
  {
    RaycastHit hit = new RaycastHit();
    Ray ray = Managers.ScreenMgr.ActiveCamera.ScreenCamera.ScreenPointToRay(new Vector3(startPos.x, startPos.y, 0));
    if(Physics.Raycast(ray, out hit, 1000) && hit.collider == HitBox)
    {
      isRotating = true;
    }
  }

  void onDragMove(Vector2 fingerPos, Vector2 delta)
  {
    if(isRotating)
    {
      // Replaces rather than adds: delta.x 20 with modifier 0.1 gives -2.
      rotationAngle = delta.x * -DragSpeedModifier;
    }
  }

  void onDragEnd(Vector2 fingerPos)
  {
    isRotating = false;
  }
}
