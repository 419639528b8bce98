using System;
using UnityEngine;

namespace Soomla.Store.Example
{
	/// <summary>
	/// Asks the billing store for a purchase. A paid one is recorded in the save, kind "ads" as
	/// "remove_ads" and kind "character" as "owns" + its index in CharacterIAP, and the sender's
	/// screen is refreshed.
	/// </summary>
	public static class StoreCore
	{
		public static void BuyItem(string item, GameObject sender, string kind)
		{
			if (StoreInventory.BuyItem(item)) {
				Record(item, sender, kind);
			}
		}

		public static void RestorePurchases(GameObject sender)
		{
			foreach (string item in StoreInventory.GetOwnedItems()) {
				Record(item, sender, Array.IndexOf(PlayScreenScript.CharacterIAP, item) > 0 ? "character" : "ads");
			}
		}

		static void Record(string item, GameObject sender, string kind)
		{
			PlayScreenScript screen = sender.GetComponent<PlayScreenScript>();

			if (kind == "ads") {
				SaveLoad.Numbers ["remove_ads"] = 1;
				SaveLoad.Save ();
				screen.LoadRemoveAds ();
			} else {
				SaveLoad.Numbers ["owns" + Array.IndexOf(PlayScreenScript.CharacterIAP, item)] = 1;
				SaveLoad.Save ();
				screen.LoadCharacter ();
			}
		}
	}
}
