/*
 * Shows one store entry and reports when it is picked. ConfigureItem keeps a StoreItemData and
 * writes its name and price into the inspector text fields. StoreItemButtonSelected then raises
 * StoreItemSelected with a new StoreItemSelectedEventArgs that carries that same data.
 * ConfigureItem must run before a press, otherwise listeners get whatever the property last held,
 * possibly null. StoreItemData just holds a product id, type, name, two prices and a value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoreItemController : MonoBehaviour 
{
	// Private members
	// ===============
	private StoreItemData _storeItemData;

	
	// Inspector fields
	// ===============
	public Text             ItemName;
	public Text             ItemPrice;
	public Button           StoreItemButton;

	
	#region Events

	// Event raised when store item button is selected
	public event EventHandler<StoreItemSelectedEventArgs>              StoreItemSelected;
	
	#endregion


	// Get and set store item data
	public StoreItemData StoreItemData 
	{
		get     { return _storeItemData; }
		set     { _storeItemData = value; }
	}


	// Update store item details before display
	public void ConfigureItem(StoreItemData storeItemData)
	{
		// storeItemData must not be null, since its ItemType is read at once.
		_storeItemData                      = storeItemData;

		// Only these two types get their ItemValue as the name; other types keep the text already
		// on the label.
		if(_storeItemData.ItemType == StoreItemType.GoldenFish || _storeItemData.ItemType == StoreItemType.FishPack)
		{
			ItemName.text                   = _storeItemData.ItemValue.ToString();
		}

		if(_storeItemData.ItemType == StoreItemType.GoldenFish)
		{
			// "$" is a literal in this custom format, so 0.99 becomes "$  0.99" and 2.5 becomes "$
			// 2.50". The decimal separator follows the current culture.
			ItemPrice.text                  = _storeItemData.ItemPriceInCurrency.ToString("$  0.00");
		}
		else
		{
			// Every type other than GoldenFish is priced as a whole number of golden fish.
			ItemPrice.text                  = _storeItemData.ItemPriceInGoldenFish.ToString();
		}
	}


	// Event firing for store item button selected
	public void StoreItemButtonSelected()
	{
		// With no listeners, the press is ignored and no args are built.
		if(StoreItemSelected != null)
		{
			StoreItemSelectedEventArgs args = new StoreItemSelectedEventArgs();
			args.StoreItemData              = _storeItemData;
			StoreItemSelected(this, args);
		}
	}
}


// Event data for purchase store item selected
public class StoreItemSelectedEventArgs : EventArgs
{
	private StoreItemData _storeItemData;


	// Default constructor
	public StoreItemSelectedEventArgs()
	{
	}

	
	public StoreItemData StoreItemData 
	{
		get     { return _storeItemData; }
		set     { _storeItemData = value; }
	}
}


// Class representing a store item
public class StoreItemData 
{
	// Private members
	// ===============
	private string            _productId;
	private StoreItemType     _itemType;
	private string            _itemName;
	private float             _itemPriceInCurrency;
	private int               _itemPriceInGoldenFish;
	private int               _itemValue;


	// Default constructor
	public StoreItemData()
	{
	}
	
	
	// Getter / Setter
	public string ProductId 
	{
		get     { return _productId; }
		set     { _productId = value; }
	}
	
	public StoreItemType ItemType 
	{
		get     { return _itemType; }
		set     { _itemType = value; }
	}
	
	public string ItemName 
	{
		get     { return _itemName; }
		set     { _itemName = value; }
	}
	
	public float ItemPriceInCurrency 
	{
		get     { return _itemPriceInCurrency; }
		set     { _itemPriceInCurrency = value; }
	}
	
	public int ItemPriceInGoldenFish 
	{
		get     { return _itemPriceInGoldenFish; }
		set     { _itemPriceInGoldenFish = value; }

	}
	
	public int ItemValue 
	{
		get     { return _itemValue; }
		set     { _itemValue = value; }
	}
}
