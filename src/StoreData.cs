/*
 * Holds one display row of the store grid. The store controller fills it from a store item,
 * setting one image field and the cost already formatted as text, and uses FactoryLevelReq and
 * ItemID to order the rows.
 */
using DorvaDex.Data;

public class StoreData : DataObject
{
	public string ProductID
	{
		get;
		set;
	}
	
	public string ItemTitle
	{
		get;
		set;
	}
	
	public string Cost
	{
		get;
		set;
	}
	
	public string CostIcon
	{
		get;
		set;
	}
	
	public string ItemImage
	{
		get;
		set;
	}
	
	public string WebImage
	{
		get;
		set;
	}
	
	public string AnimImage
	{
		get;
		set;
	}
	
	public double EndTime
	{
		get;
		set;
	}
	
	public string DiscountString
	{
		get;
		set;
	}
	
	public string Bundle
	{
		get;
		set;
	}
	
	public string SpecialIcon
	{
		get;
		set;
	}
	
	public string MeshName
	{
		get;
		set;
	}
	
	public bool IsWarBondPackage
	{
		get;
		set;
	}
	
	public int FactoryLevelReq
	{
		get;
		set;
	}
	
	public int ItemID
	{
		get;
		set;
	}
}
