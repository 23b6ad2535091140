/*
 * Keeps one mesh instance under a given parent and swaps it when a different name is requested.
 * Meshes with a positive bundle ID come from an asset bundle: while the bundle loads, a loading
 * placeholder stands in, and loadMeshFromBundle replaces it when the asset arrives. Other meshes
 * are created directly through Managers.Card.
 */
using UnityEngine;
using DorvaDex;

public class MeshAsset{
	GameObject mesh = null;
	string meshName;
	Transform parent;
	Callback loadedCallback;
	bool centerHullEnabled = false;

	void Start () {
	
	}

	/// <summary>
	/// Asking for the current name again does nothing; callback is stored only on the bundle path.
	/// </summary>
	public void loadMesh(string meshName, int bundleID, Transform parent, Callback callback = null){
		if(this.meshName == meshName)
			return;

		clearMesh();
		this.meshName = meshName;
		this.parent = parent;

		if(bundleID > 0){
			if(!AbstractManagers.AssetBundles.isBundleLoaded(bundleID)){
				mesh = Object.Instantiate(Resources.Load<GameObject>("UI/loading")) as GameObject;
				resetTransform();
				AbstractManagers.AssetBundles.loadBundle(bundleID);
			}


			if(callback != null)
				loadedCallback += callback;
			AbstractManagers.AssetBundles.loadAsset(meshName, bundleID, loadMeshFromBundle);
		}
		else{
			mesh = Managers.Card.instantiateMesh(meshName);
			resetTransform();
		}
	}

	private void resetTransform(){
		mesh.transform.parent = parent;
		mesh.transform.localScale = Vector3.one;
		mesh.transform.localPosition = Vector3.zero;
		mesh.transform.localRotation = Quaternion.identity;

		if(centerHullEnabled)
			centerHull();
	}

	public void setCenterHull(bool enabled){
		centerHullEnabled = enabled;
	}

	/// <summary>
	/// Example: a hull child at local y 3 moves the mesh by -3 on its own y axis; a y of 2 or less
	/// leaves it in place.
	/// </summary>
	private void centerHull(){
		Transform hull = findChild("hull");
		if(hull != null){
			if(hull.localPosition.y > 2)
				mesh.transform.Translate(0,-hull.localPosition.y, 0);
		}
	}

	private Transform findChild(string name){
		if(mesh == null)
			return null;

		Transform[] children = mesh.transform.GetComponentsInChildren<Transform>();
		foreach(Transform child in children){
			if(child.gameObject.name == name)
				return child;
		}

		return null;
	}


	/// <summary>
	/// Results for any name other than the current one are ignored, so an older request cannot
	/// replace a newer mesh. The callback runs once and is then cleared.
	/// </summary>
	public void loadMeshFromBundle(string assetName, Transform asset){
		if(assetName == meshName){
			if(mesh != null)
				GameObject.DestroyImmediate(mesh);
			mesh = asset.gameObject;
			resetTransform();
			if(loadedCallback != null){
				loadedCallback();
				loadedCallback = null;
			}
		}

	}

	public GameObject getGameObject(){
		if(mesh != null)
			return mesh;
		else
			return null;
	}

	public void clearMesh(){
		if(mesh != null){
			Object.Destroy(mesh);
			mesh = null;
			meshName = null;
		}
	}

}
