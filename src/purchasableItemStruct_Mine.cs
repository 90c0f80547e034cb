/*
 * A plain value record for a purchasable item: an id, the price kept as text, a quantity and a
 * validity flag, all set by its one constructor.
 */
using UnityEngine;

public struct purchasableItemStruct_Mine {
	public int id;
	public string price;
	public int quanitity;
	public bool isValid;
	public purchasableItemStruct_Mine(int _id, string _price, int _quanitity, bool _isValid)
	{
		id = _id;
		price = _price;
		quanitity = _quanitity;
		isValid = _isValid;
	}
};
