/*
 * Builds a fixed catalog of twelve store items keyed 0 to 11 on first request and hands out that
 * one shared dictionary. Keys 0 to 5 are golden fish packs bought with real money and identified
 * by store product ids. AppController matches those ids after a purchase to credit ItemValue
 * golden fish. Keys 6 to 11 are fish ball packs, a lazy scope and a slow wheel, priced in golden
 * fish.
 */
using System.Collections.Generic;

public class StoreItemDataHelper {

	/// <summary>
	/// Created only by GetItemList; GetSharedInstance returns null until GetItemList has run once.
	/// </summary>
	private static StoreItemDataHelper _sharedInstance = null;
	Dictionary<int, StoreItemData> StoreItemList;

	public StoreItemDataHelper()
	{
		Dictionary<int, StoreItemData> dict = new Dictionary<int, StoreItemData>();
		
		//products ids should match the bundle identifier of the game within the app store dev account
		dict.Add(0,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack1", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 100", ItemPriceInCurrency = 0.99f, ItemPriceInGoldenFish = 0, ItemValue = 100});
		// Each pack's ItemValue is the golden fish it adds, so a completed purchase of this entry
		// raises GoldenFish by 250.
		dict.Add(1,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack2", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 250", ItemPriceInCurrency = 1.99f, ItemPriceInGoldenFish = 0, ItemValue = 250});
		dict.Add(2,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack3", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 600", ItemPriceInCurrency = 3.99f, ItemPriceInGoldenFish = 0, ItemValue = 600});
		dict.Add(3,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack4", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 1400", ItemPriceInCurrency = 7.99f, ItemPriceInGoldenFish = 0, ItemValue = 1400});
		dict.Add(4,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack5", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 3000", ItemPriceInCurrency = 14.99f, ItemPriceInGoldenFish = 0, ItemValue = 3000});
		dict.Add(5,new StoreItemData() { ProductId = "com.jet.lazycats.goldenfishpack6", ItemType = StoreItemType.GoldenFish, ItemName = "GOLD COINS PACK 4000", ItemPriceInCurrency = 19.99f, ItemPriceInGoldenFish = 0, ItemValue = 4000});

		//product ids are not required for purchase of items with golden fish
		dict.Add(6,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.FishPack, ItemName = "FISH BALL PACK 5", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 10, ItemValue = 5});
		// ItemPriceInGoldenFish is the price and ItemValue the quantity granted, so the lazy scope
		// costs 10 golden fish for 1 unit.
		dict.Add(7,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.LazyScope, ItemName = "LAZY SCOPE", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 10, ItemValue = 1});
		dict.Add(8,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.SlowWheel, ItemName = "SLOW WHEEL", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 20, ItemValue = 1});

		// Larger fish ball packs cost less per ball: 40 for 25 is 1.6 each and 140 for 100 is 1.4,
		// against 2 each in the 5 pack.
		dict.Add(9,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.FishPack, ItemName = "FISH BALL PACK 25", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 40, ItemValue = 25});
		dict.Add(10,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.FishPack, ItemName = "FISH BALL PACK 50", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 75, ItemValue = 50});
		dict.Add(11,new StoreItemData() { ProductId = string.Empty, ItemType = StoreItemType.FishPack, ItemName = "FISH BALL PACK 100", ItemPriceInCurrency = 0, ItemPriceInGoldenFish = 140, ItemValue = 100});

		StoreItemList = dict;
	}

	public static StoreItemDataHelper GetSharedInstance()
	{
		return _sharedInstance;
	}

	/// <summary>
	/// Returns the dictionary itself, so edits made by callers change the catalog for everyone.
	/// </summary>
	public static Dictionary<int, StoreItemData> GetItemList ()
	{
		if(_sharedInstance == null) {
			_sharedInstance = new StoreItemDataHelper();
		}
		return _sharedInstance.StoreItemList;
	}

}
