/*
 * On start, shows each marker only when the sibling IAPItem's product id appears in that marker's
 * list, so an item can show both markers or neither.
 */
using System.Collections.Generic;
using SIS;
using UnityEngine;

public class ShopItemMarker : MonoBehaviour
{
	[SerializeField] GameObject _bestValueMarker;
	[SerializeField] List<string> _bestValueShopId;

	[SerializeField] GameObject _mostWantedMarker;
	[SerializeField] List<string> _mostWantedShopId;
	
	void Start()
	{
		IAPItem iapItem = GetComponent<IAPItem>();
		_bestValueMarker.SetActive(_bestValueShopId.Contains(iapItem.productId));
		_mostWantedMarker.SetActive(_mostWantedShopId.Contains(iapItem.productId));
	}
}
