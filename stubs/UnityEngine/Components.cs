// Stand-in for the Unity engine: engine components and assets that only hold values (camera, renderers, particles, animation, light, colliders, materials).
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the first enabled camera of any tag, where Unity's Camera.main takes only one
		/// tagged MainCamera.
		/// </summary>
		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled);
		public static Camera[] allCameras => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);
		public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), transform.forward);
		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		/// <summary>
		/// Always maps as an orthographic view sized by orthographicSize, and fieldOfView is never
		/// used, unlike Unity, which projects perspective cameras. For example, on a full 960x640
		/// screen with size 5, h is 5 and w is 7.5, so (480,320) maps to local (0,0) and (960,640)
		/// to (7.5,5).
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * pixelWidth / pixelHeight;
			return transform.TransformPoint(new Vector3((position.x / pixelWidth * 2 - 1) * w, (position.y / pixelHeight * 2 - 1) * h, position.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * pixelWidth / pixelHeight;
			Vector3 p = transform.InverseTransformPoint(position);
			return new Vector3((p.x / w + 1) / 2 * pixelWidth, (p.y / h + 1) / 2 * pixelHeight, p.z);
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		/// <summary>
		/// Only _Color is kept; other property names are dropped, unlike Unity, which stores them
		/// on the material.
		/// </summary>
		public void SetColor(string propertyName, Color color) { if (propertyName == "_Color") this.color = color; }
	}

	public class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public Material material { get => _material ??= new Material { name = name }; set => _material = value; }
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh sharedMesh { get => _mesh ??= new Mesh(); set => _mesh = value; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public float emissionRate { get; set; } = 10;
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1;
		public float startSpeed { get; set; } = 5;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) => exists != null;
	}

	public class AnimationState : TrackedReference
	{
		public string name { get; internal set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1;
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
	}

	public class AnimationClip : Object
	{
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	// Playing finishes at once: the clip's events are sent in their order to the object's components.
	public class Animation : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, AnimationState> _states = new System.Collections.Generic.Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; } = new AnimationClip { name = "clip" };
		public bool isPlaying => false;
		public bool Play()
		{
			foreach (AnimationEvent e in clip.events) gameObject.SendMessage(e.functionName);
			return true;
		}
		public bool Play(string animation) => true;
		public void Stop() { }
		public AnimationState this[string name] => _states.TryGetValue(name, out AnimationState s) ? s : _states[name] = new AnimationState { name = name };
	}

	public class Animator : Behaviour { }

	public class Light : Behaviour
	{
		public int cullingMask { get; set; } = -1;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { collider = this, point = Physics.Point(ray, this) };
			return Physics.Hits().Contains(this);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class AudioClip : Object { }
}
