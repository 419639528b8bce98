// The start: plays the engine's part for the game's scripts. It builds the scene as the scene file holds
// it (blank placeholder art and sounds), runs the frames and reads commands, one a line:
// wait S, jump, back, tap NAME [ARG], show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the scene's shared lookups: Build fills named and ui afresh, and Do and Show read them, so
/// they describe the scene most recently built.
/// </summary>
public static class Program
{
    // Each line names a parent and its children; a child marked - starts hidden.
    const string Layout = @"StartScreen: CharacterScore
PlayScreen: PauseButton -PlayButton -DeadButton PlayScreenScore BossCall
PlayScreenScore: PlayScore
PauseScreen:
GameOverScreen: FinalScore BestScore MeanWords MoreCatsText RateButton GooglePlayGamesButton AppleGameCenterButton ShareAndroidButton ShareIOSButton RemoveAdsButton AdsRemovedButton CharactersBubbleHint
CustomizationScreen: CharacterPreview CharacterName CharacterPreviousButton CharacterNextButton CharacterBuyButton CharacterUnlockButton CharacterPlayButton CharacterHint
CharacterBuyButton: BuyText
CharacterUnlockButton: UnlockText
CharacterPlayButton: PlayText
SettingsScreen: PrivacyPolicyText SoundOnButton SoundOffButton RestorePurchasesButton
AboutScreen: GameByText SoundByText";
    /// <summary>
    /// One order serves both the cat's animator list and the two preview sprite lists, so an index
    /// names the same character in each; the locked list reads Neko_locked, Koneko_locked, and so
    /// on to Calico_locked.
    /// </summary>
    const string Characters = "Neko Koneko Hipster Dekora Hosuto Gyaru Tuxedo Calico";
    /// <summary>
    /// Layer numbers given to objects; Ground also builds the cat's ground mask, 1 &lt;&lt; 8 =
    /// 256.
    /// </summary>
    const int Ground = 8, Enemy = 14, Food = 15, Score = 16;

    /// <summary>
    /// Every object made by Make, keyed by name; a later object with the same name replaces the
    /// earlier entry, and Wire resolves script fields through it.
    /// </summary>
    static Dictionary<string, GameObject> named;
    /// <summary>
    /// Objects made by UI, in creation order, which is the order Show prints them in.
    /// </summary>
    static List<GameObject> ui;

    public static void Main()
    {
        Open();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Do(line);
    }

    public static void Open()
    {
        // Build must be set before Load, which calls it; Load calls it again on each rebuild that
        // a level load asks for, so Build must start from empty state.
        Engine.Build = Build;
        Engine.Load();
    }

    public static void Do(string line)
    {
        // Repeated spaces are dropped, so a blank line yields no words and reaches the null case,
        // which does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Invariant parsing reads 0.5 as half a second in any culture; Run turns it into
                // Math.Round(0.5 * 60) = 30 frames.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "jump":
            case "back":
                // jump presses the button named Jump; back presses the key name Escape, which
                // GetKeyDown(KeyCode.Escape) matches.
                Input.Press(words[0] == "jump" ? "Jump" : KeyCode.Escape.ToString());
                // At time scale 1 a press is delivered only on a frame that runs a fixed step; two
                // frames span 1/30 s, more than one 0.02 s step, so at least one of them delivers
                // it.
                Engine.Run(2 / 60f);
                break;
            case "tap":
                // The second word must be the exact name of a public PlayScreenScript method; a
                // missing or unknown name falls through to the help text.
                MethodInfo button = typeof(PlayScreenScript).GetMethod(words.ElementAtOrDefault(1) ?? "");
                if (button == null) goto default;
                // A method with parameters gets all later words as one string, so tap NAME a b
                // passes "a b" and tap NAME alone passes an empty string; a method without
                // parameters gets none.
                button.Invoke(named["PlayScreen"].GetComponent<PlayScreenScript>(), button.GetParameters().Length == 0 ? null : new object[] { string.Join(" ", words.Skip(2)) });
                // One frame runs after the call so that coroutines it started resume and objects
                // it destroyed leave the scene before the next command.
                Engine.Frame();
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                Console.WriteLine("commands: wait S, jump, back, tap NAME [ARG], show");
                break;
        }
    }

    static void Show()
    {
        // Only objects active in the hierarchy are listed; top-level screens sit under Canvas and
        // print flush, and their children are indented by two spaces.
        foreach (GameObject o in ui.Where(o => o.activeInHierarchy))
        {
            // UI gave every listed object a Text and a Button, so neither lookup yields null; an
            // empty text prints the name alone.
            string text = o.GetComponent<Text>().text;
            Console.WriteLine((o.transform.parent.gameObject.name == "Canvas" ? "" : "  ") + o.name +
                (string.IsNullOrEmpty(text) ? "" : ": " + text) + (o.GetComponent<Button>().enabled ? "" : " (disabled)"));
        }
        PlayerScript cat = named["Player"].GetComponent<PlayerScript>();
        Vector3 at = cat.transform.position, view = Camera.main.transform.position;
        Console.WriteLine(FormattableString.Invariant($"score {cat.getScore()} | cat at ({at.x:0.0}, {at.y:0.0}) {cat.GetComponent<Animator>().runtimeAnimatorController.name}{(cat.dead ? " dead" : "")} | camera at ({view.x:0.0}, {view.y:0.0}) | background {named["Background"].GetComponent<Renderer>().sharedMaterial.offset.x:0.00}"));
        // Prefab templates are inactive and so are never counted; active copies are counted
        // because Instantiate keeps the template's name.
        Console.WriteLine("street: " + string.Join(", ", new[] { "Floor", "Enemy", "ScoreLine", "Food" }.Select(n => Engine.objects.Count(o => o.name == n && o.activeInHierarchy) + " " + n)));
    }

    /// <summary>
    /// x and y are world coordinates: the parent is set first, and the position setter stores the
    /// offset from it, so the object then moves with its parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, int layer = 0, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { layer = layer, tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.position = new Vector3(x, y, 0);
        named[name] = o;
        return o;
    }

    /// <summary>
    /// Boxes are triggers unless asked otherwise; only the ground and the cat are made solid.
    /// </summary>
    static Collider2D Box(GameObject o, float width, float height, bool trigger = true)
    {
        Collider2D box = o.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Sprite[] Sprites(string names) => names.Split(' ').Select(n => new Sprite { name = n }).ToArray();

    /// <summary>
    /// Fills the new script's public fields by name. A GameObject field takes a same-named object
    /// if one exists. A Text field takes the same-named object's Text, and the lookup throws if
    /// there is none, so Wire must run after those objects exist. An AudioClip field gets a new
    /// clip named after the field, so played sounds print that field's name. Other fields keep
    /// their defaults.
    /// </summary>
    static T Wire<T>(GameObject o) where T : MonoBehaviour, new()
    {
        T script = o.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields())
            if (f.FieldType == typeof(GameObject) && named.ContainsKey(f.Name)) f.SetValue(script, named[f.Name]);
            else if (f.FieldType == typeof(Text)) f.SetValue(script, named[f.Name].GetComponent<Text>());
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
        return script;
    }

    /// <summary>
    /// A template tagged Pool, with no parent and inactive, so Load never wakes it and frames and
    /// physics skip it; copies made from it start inactive too.
    /// </summary>
    static GameObject Prefab(string name, int layer, float width, float height)
    {
        GameObject o = Make(name, null, 0, 0, layer, "Pool");
        o.SetActive(false);
        o.AddComponent<SpriteRenderer>();
        Box(o, width, height);
        return o;
    }

    static void Build()
    {
        named = new Dictionary<string, GameObject>();
        ui = new List<GameObject>();

        // The street: solid ground on the world, which follows the cat, and the spawner ahead of the view.
        GameObject world = Make("World");
        // A solid box 200 wide and 10 tall, centred at y -5, puts the ground's top at y 0.
        Box(Make("Ground", world, 0, -5, Ground), 200, 10, false);
        GameObject floor = Prefab("Floor", 0, 5, 4.375f);
        floor.AddComponent<FloorDestroyScript>();
        GameObject enemy = Prefab("Enemy", Enemy, 1, 1);
        EnemyScript enemyScript = enemy.AddComponent<EnemyScript>();
        enemyScript.defaultSprites = Sprites("E0101 E0102 E0103");
        enemyScript.hitSprites = Sprites("E0101_hit E0102_hit E0103_hit");
        enemyScript.deadSprites = Sprites("E0101_dead E0102_dead E0103_dead");
        GameObject scoreLine = Prefab("ScoreLine", Score, 0.5f, 40);
        scoreLine.AddComponent<ScoreLine>();
        GameObject food = Prefab("Food", Food, 1, 1);
        food.AddComponent<PowerUpScript>().sprites = Sprites("F01 F02");
        SpawnScript spawn = Make("Spawn", world, 12, 1.2f).AddComponent<SpawnScript>();
        spawn.floor = floor;
        spawn.enemy = enemy;
        spawn.scoreLine = scoreLine;
        spawn.food = food;
        spawn.firstFloorSprites = Sprites("H01_1 H02_1 H03_1");
        spawn.secondFloorSprites = Sprites("H01_2 H02_2 H03_2");
        spawn.thirdFloorSprites = Sprites("H01_3 H02_3 H03_3");
        // Shares the enemy template's default sprite array rather than a copy.
        spawn.enemySprites = enemyScript.defaultSprites;

        // The screens, each hidden or shown by the scripts.
        GameObject canvas = Make("Canvas");
        // Each line reads PARENT: CHILDREN. A parent made on an earlier line, such as
        // PlayScreenScore, gets its children added; any other parent becomes a new screen under
        // Canvas.
        foreach (string line in Layout.Split('\n'))
        {
            string[] parts = line.Split(':');
            GameObject parent = named.GetValueOrDefault(parts[0]) ?? UI(parts[0], canvas);
            // A leading - is stripped from the name and leaves the child inactive; an empty list,
            // as for PauseScreen, adds no children.
            foreach (string child in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                UI(child.TrimStart('-'), parent).SetActive(!child.StartsWith("-"));
        }
        named["MeanWords"].GetComponent<Text>().text = "Back to work! ";

        // The MainCamera tag is what Camera.main looks for.
        GameObject camera = Make("Main Camera", null, 0, 0, 0, "MainCamera");
        camera.AddComponent<Camera>();
        // World x -12 becomes an offset from the camera, so this tall trigger stays 12 units to
        // the camera's left. It needs the Rigidbody2D below for its overlaps to be tested, and
        // gravity is off so it does not fall.
        GameObject destroyer = Make("Destroyer", camera, -12, 20);
        destroyer.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(destroyer, 2, 39);
        destroyer.AddComponent<DestroyerScript>();

        // It has no parent, so it keeps its own world position instead of moving with the world or
        // the camera.
        GameObject mover = Make("MovingEnemy", null, 60, 9.25f, Enemy);
        mover.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "E0201" };
        mover.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(mover, 1, 1);
        MovingEnemyScript moverScript = mover.AddComponent<MovingEnemyScript>();
        moverScript.hitSprites = Sprites("E0201_hit");
        moverScript.deadSprites = Sprites("E0201_dead");

        Make("EventSystem").AddComponent<EventSystem>();

        // The cat, standing on the ground.
        GameObject cat = Make("Player", null, 0, 0.5f, 0, "Player");
        // Because Make takes world coordinates, this sits at y -0.1, just under the ground's top
        // at 0, while the cat stands on that top.
        Make("GroundCheck", cat, 0, -0.1f);
        // The bubble is at world (0, 2); the text, given no coordinates, is at world (0, 0), which
        // is 2 below its bubble.
        Make("BonusText", Make("BonusBubble", cat, 0, 2)).AddComponent<TextMesh>();
        cat.AddComponent<Rigidbody2D>().mass = 2;
        // A solid 1 by 1 box centred at y 0.5 has its bottom at 0, the ground's top, so the cat
        // starts out standing.
        Box(cat, 1, 1, false);
        cat.AddComponent<Animator>();
        cat.AddComponent<AudioSource>();
        PlayerScript player = Wire<PlayerScript>(cat);
        player.groundCheck = named["GroundCheck"].transform;
        // Mask 256, which in OverlapCircle matches only objects on the Ground layer.
        player.whatIsGround = 1 << Ground;
        player.Animators = Characters.Split(' ').Select(n => new AnimatorOverrideController { name = n }).ToList();

        // Wired after every UI object and the cat exist, so its fields find their objects by name.
        PlayScreenScript screen = Wire<PlayScreenScript>(named["PlayScreen"]);
        screen.LockedCharacterSprites = Sprites(Characters.Replace(" ", "_locked ") + "_locked");
        screen.UnlockedCharacterSprites = Sprites(Characters);

        camera.AddComponent<CameraScript>().Player = cat.transform;
        world.AddComponent<WorldScript>().Player = cat.transform;
        GameObject background = Make("Background");
        background.AddComponent<Renderer>();
        OffsetScrollerScript scroller = background.AddComponent<OffsetScrollerScript>();
        scroller.scrollSpeed = 0.1f;
        scroller.player = cat;
        scroller.Textures.Add(new Texture { name = "Sky" });
    }

    /// <summary>
    /// Every UI object gets a Text, an Image and a Button, so Wire and Show can read any of them
    /// from it.
    /// </summary>
    static GameObject UI(string name, GameObject parent)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Text>();
        o.AddComponent<Image>();
        o.AddComponent<Button>();
        ui.Add(o);
        return o;
    }
}
