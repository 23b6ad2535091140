/*
 * Displays a list of data objects page by page in a fixed grid of gridRows × gridCols slots,
 * copied from one template element, with optional paging arrows. Calls that change the data or the
 * page only set a dirty flag. The next Update then refills the slots and toggles the arrows, so
 * many changes in one frame cost a single refresh. EnsureLoaded creates the data list and the
 * slots on first use, whichever path reaches it first.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant;

[AddComponentMenu("Tyrant/UI/PagedGrid")]
public class PagedGrid : MonoBehaviour {
	public int gridRows = 4;
	public int gridCols = 4;
	public int cellWidth = 100;
	public int cellHeight = 100;
	public GridElement gridElement;
	public tk2dButton prevArrow;
	public tk2dButton nextArrow;
	public tk2dButton beginArrow;
	public tk2dButton endArrow;

	protected List<GridElement> _elements;
	protected List<DataObject> _dataSource;
	protected int         _page;
	protected int         _maxPage;

	protected bool        _dirty = false;

	protected static PagedGrid _top;
	
	/// <summary>
	/// Stores in _top the grid with the smallest world z among those whose world y lies from 0 to
	/// 768. On a tie the first one found is kept, and if no grid qualifies, _top stays null.
	/// </summary>
	public static void CheckForTop()
	{
		_top = null;
		PagedGrid[] pagedGrids = FindObjectsOfType(typeof(PagedGrid)) as PagedGrid[];
		for (var index= 0; index < pagedGrids.Length; index++)
		{
			if ((_top == null) || (_top.transform.position.z > pagedGrids[index].transform.position.z))
			{
				if ((pagedGrids[index].transform.position.y >= 0) && (pagedGrids[index].transform.position.y <= 768))
				{
					_top = pagedGrids[index];
				}
			}
		}
	}
	
	protected virtual void Start() 
	{
		EnsureLoaded();
	}
	
	protected virtual void EnsureLoaded()
	{
		if (_dataSource == null)
		{
			_dataSource = new List<DataObject>();
			_page = 0;
			_maxPage = 0;
		}
		if (_elements == null)
		{
			_elements = new List<GridElement>();
			CreateGridSlots();
		}
		UpdateArrows();
	}


	// Update is called once per frame
	protected virtual void Update() 
	{
		if (!_dirty)
			return;
		
		_dirty = false;
		UpdateElements();
		UpdateArrows();
	}
	
	public void ForceUpdate() 
	{
		_dirty = true;
		// Calling Update directly refreshes the grid now rather than on the next frame.
		Update();
	}

	/// <summary>
	/// The template itself becomes slot 0 and the rest are copies, laid out row by row. With
	/// 100-unit cells, row 1 column 2 sits at (200, -100, -2). Every slot starts hidden.
	/// </summary>
	protected virtual void CreateGridSlots()
	{
		if (gridElement == null)
			return;
		
		for (int r=0; r<gridRows; ++r)
		{
			for (int c=0; c<gridCols; ++c)
			{
				GridElement element;
				
				if (r == 0 && c == 0)
				{
					element = gridElement;
				}
				else
				{
					element = Instantiate(gridElement) as GridElement;
				}
				
				// position
				element.transform.parent = transform;
				element.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(cellWidth * c, cellHeight  * -r, -2));
				element.transform.localScale = Vector3.one;
				
				// hide it
				element.gameObject.SetActive(false);
				
				_elements.Add(element);
			}
		}
		
	}
	
	public void RefreshData(List<DataObject> data)
	{
		_dataSource =  data;
		_dirty = true;
	}
	
	public void AddData(DataObject data)
	{
		_dataSource.Add(data);
		_dirty = true;
	}

	public List<GridElement> getElements(){
		return _elements;
	}

	public void EmptyData(){
		_dataSource =  new List<DataObject>();
		_dirty = true;
		_page = 0;
	}
	
	protected virtual void UpdateElements()
	{
		if (_dataSource == null)
			return;
		
		// make sure the page stays in bounds
		_maxPage = (_dataSource.Count - 1) / (gridRows * gridCols); // last page with one (or more element) on it
		_page = Mathf.Clamp(_page, 0, _maxPage);	
		
		// The slots may not exist yet if ForceUpdate runs before Start.
		EnsureLoaded();
		int index = _page * gridRows * gridCols;
		foreach (GridElement element in _elements)
		{
			if (index < _dataSource.Count)
			{
				// show it
				element.gameObject.SetActive(true);
				// Each element gets its absolute index in the data, not its slot position.
				element.UpdateElement(index, _dataSource[index]);
				index++;
			}
			else
			{
				// hide it
				element.gameObject.SetActive(false);
			}
		}
	}
	
	protected virtual void UpdateArrows()
	{
		if (prevArrow != null)
		{
			prevArrow.gameObject.SetActive((_page > 0));
		}
		if (beginArrow != null)
		{
			beginArrow.gameObject.SetActive((_page > 0));
		}
		if (nextArrow != null)
		{
			nextArrow.gameObject.SetActive((_page < _maxPage));
		}	
		if (endArrow != null)
		{
			endArrow.gameObject.SetActive((_page < _maxPage));
		}	
	}
	
	public void OnPrevArrow()
	{
		_page = Mathf.Clamp(_page - 1, 0, _maxPage);
		_dirty = true;
	}
	public void OnNextArrow()
	{
		_page = Mathf.Clamp(_page + 1, 0, _maxPage);
		_dirty = true;
	}
	public void OnBeginArrow()
	{
		_page = 0;
		_dirty = true;
	}
	public void OnEndArrow()
	{
		_page = _maxPage;
		_dirty = true;
	}

}
