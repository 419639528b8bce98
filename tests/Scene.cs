using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from defaults in a data folder of its own and drives the example's scene by its commands.
public abstract class Scene
{
    protected string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    StringWriter output = new StringWriter();

    protected Scene()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", null);
        SaveLoad.Numbers = new Dictionary<string, int>();
        SaveLoad.New();
        ApplicationModel.autoplay = ApplicationModel.playbeep = false;
        Time.timeScale = AudioListener.volume = 1;
        Engine.quit = false;
        Console.SetOut(output);
    }

    // Runs the commands and returns what they printed.
    protected string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) Program.Do(command);
        return output.ToString().Substring(from);
    }

    protected string Open(params string[] commands)
    {
        Program.Open();
        return Do(commands);
    }

    protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
    protected static PlayerScript Cat => Find("Player").GetComponent<PlayerScript>();

    // Starts the run with the spawner stopped, so that only what a test places is on the street.
    protected string StartEmpty()
    {
        string printed = Open("jump");
        Find("Spawn").SetActive(false);
        return printed;
    }

    // Puts a pooled object of that name dx ahead of the cat at height y.
    protected static GameObject Place(string name, float dx, float y = 0.5f)
    {
        GameObject o = Engine.objects.Last(o => o.name == name);
        o.SetActive(false);
        o.transform.position = new Vector3(Cat.transform.position.x + dx, y, 0);
        o.SetActive(true);
        return o;
    }
}
