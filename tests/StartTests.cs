/*
 * Runs the built game as a separate dotnet process on this test's data folder, and checks
 * in-process the leaderboard sign-in, score and achievement reporting, and the end of the
 * character list. Commands go to the child on standard input, which is closed so that the child
 * reads to its end and exits; its whole output is read before the test waits for exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests : Scene
{
    // Runs the example as a new program on this test's data folder.
    string Start(string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // Only the data path is passed, so the child reads the save this test wrote.
        start.Environment["PERSISTENT_DATA_PATH"] = folder;
        using Process game = Process.Start(start);
        game.StandardInput.Write(commands);
        game.StandardInput.Close();
        // Reading all output before WaitForExit keeps a full output pipe from blocking the child.
        string printed = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return printed;
    }

    [Fact]
    public void J18_SaveIsLoadedAtStart()
    {
        // best 77 and character 2 are saved before the child starts, and its show output must
        // report both.
        SaveLoad.Numbers["best"] = 77;
        SaveLoad.Numbers["character"] = 2;
        SaveLoad.Save();
        string printed = Start("show\n");
        Assert.Contains("CharacterScore: 77", printed);
        Assert.Contains(") Hipster |", printed);
    }

    [Fact]
    public void J15_LeaderboardNeedsSignIn()
    {
        Assert.Contains("dialog: Not connected - Setup your account in Google Play Games to get in", Open("tap ShowLeaderBoard"));
        // Setting the account variable makes the leaderboard open instead of the sign-in dialog.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", "tester");
        Assert.Contains("Play Games: leaderboard YOUR_LEADERBOARD_ID shown", Open("tap ShowLeaderBoard"));
    }

    [Fact]
    public void J15_GameOverReportsScoreAndUnlocksReachedAchievementsOnce()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", "tester");
        StartEmpty();
        // A score of 100 must unlock the first two achievements but not the third; after retry the
        // same score is reported again but no achievement line may be printed.
        Cat.AddToScore(100);
        Cat.Die();
        string first = Do("wait 1");
        Assert.Contains("Play Games: score 100 reported to YOUR_LEADERBOARD_ID", first);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_1 achievement unlocked", first);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_2 achievement unlocked", first);
        Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_3", first);
        Do("tap RetryGame");
        Cat.AddToScore(100);
        Cat.Die();
        string second = Do("wait 1");
        Assert.Contains("Play Games: score 100 reported", second);
        Assert.DoesNotContain("achievement", second);
    }

    [Fact]
    public void NextCharacterStopsAtTheLast()
    {
        Open("tap ShowCustomization");
        // Nine taps go past the end, so the last character must stay selected with its next button
        // hidden.
        for (int i = 0; i < 9; i++) Do("tap NextCharacter");
        Assert.Equal("Calico", Find("CharacterName").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Find("CharacterNextButton").activeSelf);
    }
}
