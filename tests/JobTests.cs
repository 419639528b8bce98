/*
 * Drives the game scene with the base class's command helpers and checks each behaviour against
 * what was printed and what the scene objects show afterwards. A test either opens the start
 * screen and sends commands, or starts a run with the spawner stopped and puts pooled objects
 * ahead of the cat with Place, so that the waits decide what the cat meets. The small helpers read
 * scene state by object name: its UI text, whether it is active in the hierarchy, its sprite name
 * and its x. Saved numbers are checked by clearing the shared dictionary and loading it again from
 * the test's own data folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, then the rules the jobs rest on.
public class JobTests : Scene
{
    /// <summary>
    /// Find takes the first object with the name, so these helpers read that one object only.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    /// <summary>
    /// activeInHierarchy is false when the object or any of its parents is inactive, so a screen
    /// counts as shown only if its parents are active too.
    /// </summary>
    static bool Shown(string name) => Find(name).activeInHierarchy;
    static string SpriteOf(GameObject o) => o.GetComponent<SpriteRenderer>().sprite.name;
    static float X(string name) => Find(name).transform.position.x;

    // Runs into an obstacle placed ahead, until the game over screen shows.
    string Die()
    {
        // The obstacle gets a sprite name because J05 expects the hit and dead sprites to be this
        // name with _hit and _dead added; the returned text is what the 1.5 seconds of waiting
        // printed.
        Place("Enemy", 3).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "E0102" };
        return Do("wait 1.5");
    }

    static void Harmless()
    {
        // Moves every enemy that exists at this moment to layer 0, which the tests that call this
        // rely on to keep the cat running through obstacles.
        foreach (GameObject o in Engine.objects.Where(o => o.name == "Enemy")) o.layer = 0;
    }

    static void Load()
    {
        // Clearing first means any value read afterwards came from the saved file or from the
        // defaults that Load fills in.
        SaveLoad.Numbers.Clear();
        SaveLoad.Load();
    }

    [Fact]
    public void J01_StartScreenShowsSavedBest()
    {
        // The best score is set before opening so that the start screen reads it; 1234 is expected
        // back grouped as 1,234, and the score shows 0 because no run has begun.
        SaveLoad.Numbers["best"] = 1234;
        Assert.Contains("StartScreen\n  CharacterScore: 1,234\nscore 0", Open("show"));
        foreach (string screen in new[] { "PlayScreen", "PauseScreen", "GameOverScreen", "CustomizationScreen", "SettingsScreen", "AboutScreen" })
            Assert.False(Shown(screen), screen);
    }

    [Fact]
    public void J02_JumpStartsTheRun()
    {
        Open();
        Harmless();
        // Splitting on a sound line gives one more piece than the number of times it was printed,
        // so Skip(1) with Single asserts exactly one jump sound, and Length - 1 counts two boss
        // lines over the three jumps.
        string run = Do("jump", "jump", "wait 0.5", "jump", "wait 1.6");
        Assert.Single(run.Split("sound: JumpSound").Skip(1));
        Assert.Equal(2, run.Split("sound: BossTalk").Length - 1);
        Assert.Contains("sound: LandSound", run);
        Assert.True(Shown("PlayScreen") && !Shown("StartScreen") && !Shown("BossCall"));
        Assert.Contains(Engine.objects, o => o.name == "Enemy" && o.activeInHierarchy);
        // A jump during the run plays its sound, and in one second the cat must move between 20
        // and 21 units to the right.
        float x = X("Player");
        Assert.Contains("sound: JumpSound", Do("jump", "wait 1"));
        Assert.InRange(X("Player") - x, 20, 21);
    }

    [Fact]
    public void J03_StreetFollowsTheSpawnRules()
    {
        Open();
        Harmless();
        Do("jump");
        // Records the pool size so the end of the test can check it is unchanged after six seconds
        // of spawning.
        int pooled = Engine.objects.Count(o => o.tag == "Pool");
        var houses = new List<(float x, string prefix, List<Vector3> enemies, bool food)>();
        for (int i = 0; i < 60; i++)
        {
            Do("wait 0.1");
            // Each 0.1 s step looks at the frontmost house: active floor tiles are grouped by x
            // and the group with the largest x is taken.
            var house = Engine.objects.Where(o => o.name == "Floor" && o.activeInHierarchy).GroupBy(o => o.transform.position.x).OrderBy(g => g.Key).Last();
            // A house already recorded is skipped, so each house is checked once even when several
            // steps pass before the next one appears.
            if (houses.Count > 0 && houses.Last().x == house.Key) continue;
            // Obstacles and food belong to a house when they sit 3 units to either side of its x,
            // within 0.01 for float error; a house at 40 takes objects at 37 or 43.
            Func<GameObject, bool> beside = o => o.activeInHierarchy && Math.Abs(Math.Abs(o.transform.position.x - house.Key) - 3) < 0.01;
            // The first three characters of a floor's sprite name are the house's prefix: all
            // three floors must share it, and the house before must have another one (for the
            // first house, LastOrDefault gives a null prefix).
            string prefix = SpriteOf(house.First()).Substring(0, 3);
            Assert.Equal(3, house.Count());
            Assert.All(house, floor => Assert.StartsWith(prefix, SpriteOf(floor)));
            Assert.NotEqual(houses.LastOrDefault().prefix, prefix);
            List<Vector3> enemies = Engine.objects.Where(o => o.name == "Enemy" && beside(o)).Select(o => o.transform.position).ToList();
            foreach (Vector3 at in enemies)
            {
                // Each obstacle's y must be 0.5 plus a whole number of 4.375 steps, from zero to
                // three; y = 9.25 gives (9.25 - 0.5) / 4.375 = 2.
                Assert.Contains(Math.Round((at.y - 0.5f) / 4.375f, 3), new[] { 0.0, 1, 2, 3 });
                // A score line must sit at the obstacle's height, 3 units past it.
                Assert.Contains(Engine.objects, o => o.name == "ScoreLine" && o.activeInHierarchy && o.transform.position.x == at.x + 3 && o.transform.position.y == at.y);
            }
            houses.Add((house.Key, prefix, enemies, Engine.objects.Any(o => o.name == "Food" && beside(o))));
        }
        // Houses before the first one with an obstacle are dropped, so the pattern is counted from
        // there.
        var run = houses.SkipWhile(h => h.enemies.Count == 0).ToList();
        // From there, six houses carry one obstacle each, then ten carry two.
        Assert.Equal(Enumerable.Repeat(1, 6).Concat(Enumerable.Repeat(2, 10)), run.Take(16).Select(h => h.enemies.Count));
        // Houses without food map to -1 and are filtered out, so the first two houses with food
        // must be at indices 2 and 14.
        Assert.Equal(new[] { 2, 14 }, run.Select((h, i) => h.food ? i : -1).Where(i => i >= 0).Take(2));
        // Each obstacle takes the other column and another row than the one before it.
        for (int i = 1; i < 6; i++)
            Assert.True(run[i].enemies[0].y != run[i - 1].enemies[0].y && run[i].enemies[0].x - run[i].x != run[i - 1].enemies[0].x - run[i - 1].x);
        // In each two-obstacle house the pair must differ in both column and row.
        Assert.All(run.Skip(6).Take(10), h => Assert.True(h.enemies[0].x != h.enemies[1].x && h.enemies[0].y != h.enemies[1].y));
        Assert.Equal(pooled, Engine.objects.Count(o => o.tag == "Pool"));
    }

    [Fact]
    public void J04_ScoreLinesAndFoodScore()
    {
        StartEmpty();
        Do("wait 2");
        // Food 3 units ahead is reached within 0.25 s at about 20 units a second.
        GameObject food = Place("Food", 3);
        Assert.Contains("sound: EatSound", Do("wait 0.25"));
        // The first food is worth one point, and its bubble must be gone half a second later.
        Assert.Equal("+1", Find("BonusText").GetComponent<TextMesh>().text);
        Assert.True(Shown("BonusBubble") && !food.activeSelf);
        Do("wait 0.5");
        Assert.False(Shown("BonusBubble"));
        // Each score line placed 2 ahead is passed within 0.15 s and adds a point, fifty in all.
        for (int i = 0; i < 50; i++)
        {
            Place("ScoreLine", 2);
            Do("wait 0.15");
        }
        Place("Food", 3);
        Do("wait 0.25");
        // After those 50 points a food is worth 2, so the score is 1 + 50 + 2 = 53.
        Assert.Equal("+2", Find("BonusText").GetComponent<TextMesh>().text);
        Assert.Equal("53", Text("PlayScore"));
        // Seven more lines bring the score to 60, and the boss call must be shown by then.
        for (int i = 0; i < 7; i++)
        {
            Place("ScoreLine", 2);
            Do("wait 0.15");
        }
        Assert.Equal(60, Cat.getScore());
        Assert.True(Shown("BossCall"));
    }

    [Fact]
    public void J05_ObstaclesShowHitThenDead()
    {
        StartEmpty();
        Do("wait 2");
        GameObject enemy = Place("Enemy", 3);
        enemy.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "E0102" };
        // The hit sprite must be showing after 0.2 s and the dead sprite 0.3 s after that.
        Do("wait 0.2");
        Assert.Equal("E0102_hit", SpriteOf(enemy));
        Do("wait 0.3");
        Assert.Equal("E0102_dead", SpriteOf(enemy));

        Open();
        GameObject mover = Find("MovingEnemy");
        float x = X("MovingEnemy");
        Do("wait 0.1");
        // Without a jump the moving obstacle travels 2 units left in 0.1 s.
        Assert.Equal(x - 2, X("MovingEnemy"), 0.01);
        // Moved 6 units ahead of the cat, it must stop moving after the first half second and show
        // its dead sprite.
        mover.transform.position = new Vector3(X("Player") + 6, 0.5f, 0);
        Do("wait 0.5");
        x = X("MovingEnemy");
        Do("wait 0.5");
        Assert.Equal(x, X("MovingEnemy"));
        Assert.Equal("E0201_dead", SpriteOf(mover));
    }

    [Fact]
    public void J06_DeathShowsGameOverAndSaves()
    {
        // The best of 5 is below the 7 this run scores, so it must become 7, and games must go
        // from 10 to 11.
        SaveLoad.Numbers["best"] = 5;
        SaveLoad.Numbers["games"] = 10;
        StartEmpty();
        Do("wait 2");
        for (int i = 0; i < 7; i++)
        {
            Place("ScoreLine", 2);
            Do("wait 0.15");
        }
        GameObject enemy = Place("Enemy", 3);
        enemy.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "E0101" };
        Assert.Contains("sound: HitSound", Do("wait 0.3"));
        // The hit is registered while the cat is still at least one unit short of the obstacle's
        // x.
        Assert.True(Cat.dead && X("Player") <= enemy.transform.position.x - 1);
        // The game over screen is not shown with the hit; it must appear, with the fail sound,
        // within the next 0.6 s.
        Assert.False(Shown("GameOverScreen"));
        Assert.Contains("sound: FailSound", Do("wait 0.6"));
        Assert.True(Shown("GameOverScreen") && Shown("RateButton"));
        Assert.Equal(("7", "7", "More Cats!"), (Text("FinalScore"), Text("BestScore"), Text("MoreCatsText")));
        string words = Text("MeanWords"), hint = Shown("CharactersBubbleHint").ToString();
        Do("wait 0.8");
        // After 0.8 s the words must change and must still be found inside the old text written
        // twice, which a rotation satisfies: abc becomes bca, found in abcabc.
        Assert.NotEqual(words, Text("MeanWords"));
        Assert.Contains(Text("MeanWords"), words + words);
        Assert.NotEqual(hint, Shown("CharactersBubbleHint").ToString());
        Load();
        // total starts from the new save's zero and grows by this run's 7.
        Assert.Equal((7, 7, 11), (SaveLoad.Numbers["best"], SaveLoad.Numbers["total"], SaveLoad.Numbers["games"]));
    }

    [Fact]
    public void J07_GameOverShowsAnAdAndCountsIt()
    {
        StartEmpty();
        Do("wait 2");
        // The ad must be shown when the cat dies, and the ad count saved afterwards must be 1.
        Assert.Contains("ad: AppLovin interstitial shown", Die());
        Load();
        Assert.Equal(1, SaveLoad.Numbers["ads"]);
    }

    [Fact]
    public void AdsFallBackToChartboostAndStayOffWhenAdsFree()
    {
        Open();
        PlayScreenScript screen = Find("PlayScreen").GetComponent<PlayScreenScript>();
        // After one direct ShowAd call, the first tap must show the fallback provider's
        // interstitial and the next tap no ad at all.
        screen.ShowAd();
        Assert.Contains("ad: Chartboost interstitial shown", Do("tap ShowAd"));
        Assert.DoesNotContain("ad:", Do("tap ShowAd"));
        // With remove_ads at 1, a death shows no ad and the ads-removed button replaces the
        // remove-ads one.
        SaveLoad.Numbers["remove_ads"] = 1;
        StartEmpty();
        Do("wait 2");
        Assert.DoesNotContain("ad:", Die());
        Assert.True(Shown("AdsRemovedButton") && !Shown("RemoveAdsButton"));
    }

    [Fact]
    public void J08_PauseFreezesAndPlayResumes()
    {
        StartEmpty();
        Do("tap PauseGame");
        Assert.True(Shown("PauseScreen") && Shown("PlayButton") && !Shown("PauseButton"));
        // While paused the cat's x must not change for a second; after play it must gain more than
        // 19 units in a second.
        float x = X("Player");
        Do("wait 1");
        Assert.Equal(x, X("Player"));
        Do("tap PlayGame", "wait 1");
        Assert.True(!Shown("PauseScreen") && X("Player") > x + 19);
    }

    [Fact]
    public void J09_RetryStartsTheRunAndCloseGoesToStart()
    {
        StartEmpty();
        Do("wait 2");
        Die();
        // Retry and close both play the press beep.
        Assert.Contains("sound: PressBeep", Do("tap RetryGame"));
        Assert.True(Cat.active && Shown("PlayScreen") && !Shown("StartScreen") && !Shown("GameOverScreen"));
        Assert.Contains("sound: PressBeep", Do("tap CloseGame"));
        Assert.True(!Cat.active && Shown("StartScreen") && !Shown("PlayScreen"));
        // With sound disabled, a retry and a second of running must print no sound line.
        Do("tap DisableSound");
        Assert.DoesNotContain("sound:", Do("tap RetryGame", "wait 1"));
        Assert.True(Find("SoundOffButton").activeSelf && !Find("SoundOnButton").activeSelf);
    }

    [Fact]
    public void J10_CameraAndWorldFollowTheCat()
    {
        Open("wait 0.1");
        // The camera's x offset from the cat is measured on the ground, before the jump.
        float offset = X("Main Camera") - X("Player");
        Do("jump", "wait 0.8");
        Vector3 cat = Find("Player").transform.position, view = Find("Main Camera").transform.position;
        Assert.True(cat.y > 7 && offset > 0);
        // At the jump's height the camera keeps that x offset and sits exactly 7 below the cat: a
        // cat at (30, 9) with offset 5 gives a view at (35, 2).
        Assert.Equal((cat.x + offset, cat.y - 7), (view.x, view.y));
        Assert.Equal(view.x, X("World"));
        // No active floor may lie 16 or more units behind the view's x.
        Assert.All(Engine.objects.Where(o => o.name == "Floor" && o.activeInHierarchy), floor => Assert.True(floor.transform.position.x > view.x - 16));
        Material background = Find("Background").GetComponent<Renderer>().sharedMaterial;
        float scrolled = background.offset.x;
        Do("wait 0.5");
        // The background's texture offset must change while the cat runs and stay fixed after
        // death.
        Assert.NotEqual(scrolled, background.offset.x);
        GameObject parent = new GameObject("Crate");
        GameObject child = new GameObject("Lid");
        child.transform.parent = parent.transform;
        // A trigger collider on the child, placed at the destroyer, must get both the child and
        // its parent removed within two seconds.
        child.AddComponent<Collider2D>().isTrigger = true;
        child.transform.position = Find("Destroyer").transform.position;
        Do("wait 2");
        Assert.DoesNotContain(parent, Engine.objects);
        Assert.DoesNotContain(child, Engine.objects);
        Die();
        scrolled = background.offset.x;
        Do("wait 0.5");
        Assert.Equal(scrolled, background.offset.x);
        // Wherever the scene puts the cat, it sits at the same place in the view.
        Action build = Engine.Build;
        // The build step is wrapped so that the cat starts at x = 100; the camera must then keep
        // the same offset to three decimal places, with the world following its x.
        Engine.Build = () => { build(); Find("Player").transform.position = new Vector3(100, 0.5f, 0); };
        Engine.Load();
        Do("wait 0.1");
        Assert.Equal(offset, X("Main Camera") - X("Player"), 3);
        Assert.Equal(X("Main Camera"), X("World"));
    }

    [Fact]
    public void J11_SettingsAndSound()
    {
        Open("tap ShowSettings");
        Assert.True(Shown("SettingsScreen") && !Shown("RestorePurchasesButton"));
        Assert.Equal("Privacy Policy", Text("PrivacyPolicyText"));
        // Disabling sound sets the listener volume to 0, and taps through settings print no sound
        // until sound is enabled again and the volume is back to 1.
        Do("tap DisableSound");
        Assert.True(AudioListener.volume == 0 && Shown("SoundOffButton") && !Shown("SoundOnButton"));
        Assert.DoesNotContain("sound:", Do("tap HideSettings", "tap ShowSettings", "tap EnableSound"));
        Assert.True(AudioListener.volume == 1 && Shown("SoundOnButton") && !Shown("SoundOffButton"));
        Assert.Contains("sound: PressBeep", Do("tap HideSettings"));
        Assert.False(Shown("SettingsScreen"));
    }

    [Fact]
    public void J12_AboutAndLinks()
    {
        Open("tap ShowAbout");
        Assert.Equal(("Game By", "Sound By sounds.example"), (Text("GameByText"), Text("SoundByText")));
        // The tap passes the link as its argument, and the printed line must echo it.
        Assert.Contains("open URL: https://example.org", Do("tap OpenURL https://example.org"));
        Do("tap HideAbout");
        Assert.False(Shown("AboutScreen"));
    }

    [Fact]
    public void J13_CharactersUnlockAndChange()
    {
        // A best of 600 is enough for the second character, whose hint reads 50 pts, but not for
        // the fifth, which shows a buy button and a 1,000 pts hint.
        SaveLoad.Numbers["best"] = 600;
        Open("tap ShowCustomization");
        Assert.Equal("Neko", Text("CharacterName"));
        Assert.False(Shown("CharacterPreviousButton"));
        Do("tap NextCharacter");
        Assert.Equal(("Koneko", "50 pts scored!"), (Text("CharacterName"), Text("CharacterHint")));
        Assert.True(Shown("CharacterUnlockButton") && !Shown("CharacterBuyButton"));
        Do("tap UnlockCharacter");
        Assert.True(Shown("CharacterPlayButton") && !Shown("CharacterUnlockButton"));
        Do("tap NextCharacter", "tap NextCharacter", "tap NextCharacter");
        Assert.Equal(("Hosuto", "or score 1,000 pts"), (Text("CharacterName"), Text("CharacterHint")));
        Assert.True(Shown("CharacterBuyButton") && !Shown("CharacterUnlockButton"));
        // Stepping back three times returns to the second character; changing to it must close
        // customization and show it in the show output.
        Do("tap PreviousCharacter", "tap PreviousCharacter", "tap PreviousCharacter", "tap ChangeCharacter");
        Assert.Contains(") Koneko |", Do("show"));
        Assert.False(Shown("CustomizationScreen"));
        Load();
        // The second character has index 1, so owns1 and character must both be saved as 1.
        Assert.Equal((1, 1), (SaveLoad.Numbers["owns1"], SaveLoad.Numbers["character"]));
    }

    [Theory]
    [InlineData(500, false)]
    [InlineData(501, true)]
    public void UnlockNeedsABestAboveTheCost(int best, bool unlocks)
    {
        SaveLoad.Numbers["best"] = best;
        Open("tap ShowCustomization", "tap NextCharacter", "tap NextCharacter", "tap NextCharacter", "tap UnlockCharacter");
        Assert.Equal("Dekora", Text("CharacterName"));
        Assert.Equal(unlocks, SaveLoad.Numbers["owns3"] == 1);
        Assert.Equal(!unlocks, Shown("CharacterBuyButton"));
    }

    [Fact]
    public void J16_RateShowsTheNativeDialog()
    {
        // The printed dialog line must carry a question, the rating prompt and a store link with
        // an app id.
        Assert.Matches(@"rate dialog: .+\? - Please rate the game! \(market://details\?id=.+\)", Open("tap RateApp"));
    }

    [Fact]
    public void J17_ShareWritesAScreenshotAndSendsIt()
    {
        StartEmpty();
        Do("wait 2");
        Die();
        // The share button must be disabled while the screenshot is written and enabled again 0.02
        // s later.
        Find("PlayScreen").GetComponent<PlayScreenScript>().ShareScore();
        Assert.False(Find("ShareAndroidButton").GetComponent<Button>().enabled);
        string shared = Do("wait 0.02");
        Assert.True(Find("ShareAndroidButton").GetComponent<Button>().enabled);
        // Exactly one PNG must be written in the test's own folder, named four digits, two, two,
        // then six digits.
        string png = Directory.GetFiles(folder, "*.png").Single();
        Assert.Matches(@"\d{4}-\d\d-\d\d-\d{6}\.png$", png);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("startActivity: android.content.Intent", shared);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(file://" + png + "))", shared);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, Scored 0 in #", shared);
    }

    [Fact]
    public void J19_SpanishTextsForSpanishSystems()
    {
        // The culture is restored in finally so that later tests, which run one at a time, keep it
        // even when an assertion fails.
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            Open("tap ShowSettings", "tap ShowAbout");
            Assert.Equal(("Politica de Privacidad", "Juego por"), (Text("PrivacyPolicyText"), Text("GameByText")));
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void J20_BackQuits()
    {
        // Back on the start screen must print quit and set the engine's quit flag.
        Assert.Contains("quit", Open("back"));
        Assert.True(Engine.quit);
    }
}
