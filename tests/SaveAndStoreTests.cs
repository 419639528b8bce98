/*
 * Checks saving, loading and store purchases against the save file in each test's own data folder.
 * Load with no file, or with missing keys, must give a full set of 22 numbers; Save then Load must
 * give values back; and purchases must reach the saved numbers only when the store reports them
 * paid.
 */
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class SaveAndStoreTests : Scene
{
    [Fact]
    public void LoadWithoutFileGivesDefaults()
    {
        SaveLoad.Numbers.Clear();
        SaveLoad.Load();
        Assert.Equal(1, SaveLoad.Numbers["owns0"]);
        Assert.Equal(0, SaveLoad.Numbers["best"]);
        // 22 keys in all, with the first character owned and best at zero.
        Assert.Equal(22, SaveLoad.Numbers.Count);
    }

    [Fact]
    public void SaveThenLoadGivesValuesBack()
    {
        SaveLoad.Numbers["best"] = 321;
        SaveLoad.Save();
        SaveLoad.Numbers["best"] = 0;
        SaveLoad.Load();
        Assert.Equal(321, SaveLoad.Numbers["best"]);
        Assert.True(File.Exists(Path.Combine(folder, "scdata.gd")));
    }

    [Fact]
    public void SaveLackingKeysGetsThemFilled()
    {
        SaveLoad.Numbers.Clear();
        SaveLoad.Numbers["games"] = 4;
        SaveLoad.Save();
        // A save that holds only games must still load with every other key filled with its
        // default.
        SaveLoad.Load();
        Assert.Equal(4, SaveLoad.Numbers["games"]);
        Assert.Equal(0, SaveLoad.Numbers["achievement_calico"]);
        Assert.Equal(22, SaveLoad.Numbers.Count);
    }

    [Fact]
    public void UnpaidBuyChangesNothing()
    {
        // Unpaid buys must leave both flags at zero and write no save file.
        string printed = Open("tap ShowCustomization", "tap NextCharacter", "tap NextCharacter", "tap NextCharacter", "tap BuyCharacter", "tap RemoveAds");
        Assert.Contains("store: com.salarycat.game.iap.character.dekora unpaid", printed);
        Assert.Equal(0, SaveLoad.Numbers["owns3"]);
        Assert.Equal(0, SaveLoad.Numbers["remove_ads"]);
        Assert.False(File.Exists(Path.Combine(folder, "scdata.gd")));
    }

    [Fact]
    public void PaidPurchasesAreRecordedAndSaved()
    {
        // SetPaid marks each product paid before the taps, so the buy and remove-ads taps succeed.
        StoreInventory.SetPaid("com.salarycat.game.iap.character.koneko");
        StoreInventory.SetPaid("com.tallevik.game.iap.removeads");
        Open("tap ShowCustomization", "tap NextCharacter", "tap BuyCharacter", "tap RemoveAds");
        Assert.True(Find("CharacterPlayButton").activeSelf);
        Assert.True(Find("AdsRemovedButton").activeSelf);
        Assert.Contains("Thanks! - You own the Ads-Free version", Do("tap AdsRemoved"));
        // Clearing and loading again shows that the purchases were saved.
        SaveLoad.Numbers.Clear();
        SaveLoad.Load();
        Assert.Equal(1, SaveLoad.Numbers["owns1"]);
        Assert.Equal(1, SaveLoad.Numbers["remove_ads"]);
    }

    [Fact]
    public void RestoreRecordsOwnedProducts()
    {
        StoreInventory.SetPaid("com.salarycat.game.iap.character.gyaru");
        // Restore must set owns5 from the paid product without any buy tap.
        Open("tap RestorePurchases");
        Assert.Equal(1, SaveLoad.Numbers["owns5"]);
        SaveLoad.Numbers.Clear();
        SaveLoad.Load();
        Assert.Equal(1, SaveLoad.Numbers["owns5"]);
    }
}
