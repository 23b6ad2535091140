using System.Linq;
using System.Text;
using UnityEngine;

namespace Tyrant.Utils
{
	/// <summary>
	/// Screen and world positions, picking under a finger and sizes. The UI camera is Camera.main.
	/// </summary>
	public static class ScreenUtil
	{
		/// <summary>
		/// Rounds each coordinate, so sprites sit on whole pixels.
		/// </summary>
		public static Vector3 ToWholeVector(Vector3 v)
		{
			return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
		}

		/// <summary>
		/// The UI world position under a screen point; without a camera the point itself.
		/// </summary>
		public static Vector3 ToWorldPos(this Vector2 screenPos)
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				return new Vector3(screenPos.x, screenPos.y, 0);
			}
			return camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
		}

		/// <summary>
		/// The T under the screen point that is nearest the camera (lowest z), or null.
		/// </summary>
		public static T PickComponent<T>(Vector2 screenPos, Camera camera = null) where T : Component
		{
			if (camera == null)
			{
				camera = Camera.main;
			}
			if (camera == null)
			{
				return null;
			}
			T picked = null;
			float pickedZ = 0;
			foreach (RaycastHit hit in Physics.RaycastAll(camera.ScreenPointToRay(screenPos), float.PositiveInfinity))
			{
				// Only a component the object really has: a mesh is not taken for a button.
				T component = hit.collider.GetComponents<T>().FirstOrDefault();
				float z = hit.collider.transform.position.z;
				if (component != null && (picked == null || z < pickedZ))
				{
					picked = component;
					pickedZ = z;
				}
			}
			return picked;
		}

		/// <summary>
		/// The CombatEntity whose mesh (its CombatComponent) holds the collider under the screen
		/// point, if it is under root (any entity when root is null).
		/// </summary>
		public static CombatEntity PickEntity(Transform root, Vector2 screenPos, Camera camera)
		{
			Transform picked = PickComponent<Transform>(screenPos, camera);
			for (Transform t = picked; t != null; t = t.parent)
			{
				CombatComponent component = t.GetComponents<CombatComponent>().FirstOrDefault();
				if (component != null && component.entity != null)
				{
					return (root == null || t.IsChildOf(root)) ? component.entity : null;
				}
			}
			return null;
		}

		/// <summary>
		/// True when the screen point falls on the container's own collider.
		/// </summary>
		public static bool IsOverContainer(GameObject container, Vector2 screenPos)
		{
			Camera camera = Camera.main;
			Collider collider = container.GetComponent<Collider>();
			if (camera == null || collider == null)
			{
				return false;
			}
			RaycastHit hit;
			return collider.Raycast(camera.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity);
		}

		/// <summary>
		/// Width and height of the object's renderer bounds; zero without a renderer.
		/// </summary>
		public static Vector2 getSize(GameObject obj)
		{
			Renderer renderer = obj.GetComponent<Renderer>();
			if (renderer == null)
			{
				return Vector2.zero;
			}
			Vector3 size = renderer.bounds.size;
			return new Vector2(size.x, size.y);
		}

		/// <summary>
		/// Where a point seen by camera appears in the UI world, at depth z.
		/// </summary>
		public static Vector3 getScreenPos(Camera camera, Vector3 worldPos, float z)
		{
			Vector3 screen = camera.WorldToScreenPoint(worldPos);
			Vector3 pos = ToWorldPos(new Vector2(screen.x, screen.y));
			pos.z = z;
			return pos;
		}

		/// <summary>
		/// Puts the object and all its children on the layer.
		/// </summary>
		public static void setToLayer(GameObject obj, int layer)
		{
			foreach (Transform t in obj.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.layer = layer;
			}
		}

		/// <summary>
		/// Breaks lines at spaces so no line is wider than width, counting charWidth a character.
		/// A word longer than a line stays whole on its own line.
		/// </summary>
		public static string FormatToWidth(string text, float charWidth, int width)
		{
			if (string.IsNullOrEmpty(text) || charWidth <= 0)
			{
				return text;
			}
			int maxChars = Mathf.Max(1, (int)(width / charWidth));
			StringBuilder result = new StringBuilder();
			string[] lines = text.Split('\n');
			for (int l = 0; l < lines.Length; l++)
			{
				if (l > 0)
				{
					result.Append('\n');
				}
				int lineLength = 0;
				foreach (string word in lines[l].Split(' '))
				{
					if (lineLength > 0 && lineLength + 1 + word.Length > maxChars)
					{
						result.Append('\n');
						lineLength = 0;
					}
					else if (lineLength > 0)
					{
						result.Append(' ');
						lineLength++;
					}
					result.Append(word);
					lineLength += word.Length;
				}
			}
			return result.ToString();
		}
	}
}
