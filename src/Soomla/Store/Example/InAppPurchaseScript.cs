/*
 * Static wrappers that forward buy and restore requests to StoreCore, tagging each buy as either
 * character or ads.
 */
using UnityEngine;

namespace Soomla.Store.Example
{
	public static class InAppPurchaseScript 
	{
		public static void BuyItem(string item, GameObject sender)
		{
			StoreCore.BuyItem(item, sender, "character");
		}
		
		public static void RemoveAds(GameObject sender)
		{
			StoreCore.BuyItem("com.tallevik.game.iap.removeads", sender, "ads");
		}
		
		public static void RestorePurchases(GameObject sender)
		{
			StoreCore.RestorePurchases(sender);
		}
	}
}
