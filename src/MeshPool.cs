using UnityEngine;

/// <summary>
/// Hands out 3D models from Resources, falling back to a default model when one is missing.
/// </summary>
public class MeshPool : GameManager
{
	public GameObject getMesh(string path, string fallbackPath)
	{
		return Instantiate(getMeshResource(path, fallbackPath)) as GameObject;
	}

	public void releaseMesh(GameObject mesh)
	{
		Destroy(mesh);
	}

	public Object getMeshResource(string path, string fallbackPath)
	{
		Object resource = Resources.Load(path);
		if (resource == null)
		{
			resource = Resources.Load(fallbackPath);
		}
		return resource;
	}
}
