using UnityEngine;

[AddComponentMenu("Tyrant/UI/Web Loading Sprite")]
[RequireComponent(typeof(tk2dSprite))]
public class WebLoadingSprite : MonoBehaviour
{
	//	VARIABLES
	protected GameObject _webSprite;
	protected string _webImage;
	
	private tk2dSprite _spriteComponent;

	//	ACCESSORS
	protected tk2dSprite _sprite
	{
		get
		{
			if (_spriteComponent == null)
			{
				_spriteComponent = GetComponent<tk2dSprite>();
			}
			
			return _spriteComponent;
		}
	}

	//	SETTING UP
	public void SetSprite(TSprite spriteType, string name, string webImage, bool cached = true)
	{
		//	if the same web image is already set, leave what we have
		if (!string.IsNullOrEmpty(webImage) && webImage == _webImage)
		{
			return;
		}
		
		_webImage = webImage;
		ClearWebSprite();

		if (!string.IsNullOrEmpty(webImage))
		{
			// A black pixel fills the slot until the download arrives.
			Managers.Sprite.SwapSprite(_sprite, TSprite.UI, "black_pixel");
			if (cached)
				{Managers.Sprite.LoadCachedSprite(webImage, sprite => ImageLoaded(sprite, webImage), true);}
			else
				{Managers.Sprite.LoadWebSprite(webImage, sprite => ImageLoaded(sprite, webImage), true);}
		}
		else
		{
			Managers.Sprite.SwapSprite(_sprite, spriteType, name);
		}
	}

	/// <summary>
	/// Each loaded image comes with its own sprite collection, which is destroyed along with the
	/// sprite when cleared. An image replaced or cleared before its download came is destroyed so.
	/// </summary>
	private void ImageLoaded(GameObject sprite, string webImage)
	{
		if (webImage != _webImage)
		{
			DestroyWebSprite(sprite);
			return;
		}
		sprite.transform.parent = transform;
		sprite.transform.localPosition = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.SetActive(true);
		
		_webSprite = sprite;
	}

	private void ClearWebSprite()
	{
		if (_webSprite != null)
		{
			DestroyWebSprite(_webSprite);
			_webSprite = null;
		}
	}

	private void DestroyWebSprite(GameObject sprite)
	{
		var collection = sprite.GetComponent<tk2dSprite>().Collection;
		if (collection != null)
		{
			Destroy(collection.gameObject);
		}
		
		Destroy(sprite);
	}
	
	void OnDestroy()
	{
		ClearWebSprite();
	}
}
