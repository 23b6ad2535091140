using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloadable asset bundles of models and maps; here every asset comes from Resources.
/// </summary>
public class AssetBundleManager : GameManager
{
	private List<int> _loadedBundles = new List<int>();

	public bool isBundleLoaded(int bundleID)
	{
		return _loadedBundles.Contains(bundleID);
	}

	public void loadBundle(int bundleID)
	{
		if (!isBundleLoaded(bundleID))
		{
			_loadedBundles.Add(bundleID);
		}
	}

	/// <summary>
	/// Calls back at once with a new instance of the asset and the name it was asked for.
	/// </summary>
	public void loadAsset(string assetName, int bundleID, Action<string, Transform> onLoaded)
	{
		GameObject asset = Instantiate(Resources.Load(assetName)) as GameObject;
		onLoaded(assetName, asset.transform);
	}
}
