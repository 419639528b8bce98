// Stand-in for the billing store (Soomla Store): no payment is taken. Every purchase answers unpaid and
// nothing is owned, unless a test marks a product paid.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        static HashSet<string> paid = new HashSet<string>();

        public static void SetPaid(string itemId) => paid.Add(itemId);
        public static IEnumerable<string> GetOwnedItems() => paid;

        public static bool BuyItem(string itemId)
        {
            Console.WriteLine("store: " + itemId + (paid.Contains(itemId) ? " paid" : " unpaid"));
            return paid.Contains(itemId);
        }
    }
}
