// The host's part on the Unity stand-in in stubs/: builds the "title" and "main" scenes from the
// scripts of src/ with the values a Unity scene file would hold, reads typed commands, one a line,
// and prints what the screen holds after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from console input: each typed command becomes held or pressed keys, a mouse click
/// or a handler call, followed by one or more engine frames, and the state is printed after every
/// line. Scenes come only from the two builders that Register hands to Engine, so every object and
/// click handler exists because BuildTitle or BuildMain made it.
/// </summary>
public static class Game
{
    /// <summary>
    /// Maps a clickable object to the handler that "click NAME" calls. Each builder clears it
    /// first, so no handler from the previous scene survives a scene change. Keys are object
    /// references, so a copy made by Instantiate is never in it.
    /// </summary>
    static readonly Dictionary<GameObject, Action> Buttons = new Dictionary<GameObject, Action>();

    public static void Main()
    {
        // Registration must come first, because Engine looks up the builder by scene name when a
        // load takes effect, and an unknown name makes that dictionary lookup throw.
        Register();
        SceneManager.LoadScene("title");
        // Engine builds a pending scene only at the end of a frame, and calls Start only at the
        // start of the next one. So after this frame the title objects exist and are printed
        // before any of their Start methods have run.
        Engine.Frame();
        Print();
        string line;
        // Reads until input ends, when ReadLine gives null, so a piped file of commands plays
        // straight through. The state is printed after every line, whether the command was known
        // or not.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line))
            {
                Console.WriteLine("unknown command: " + line);
            }
            Print();
        }
    }

    public static void Register()
    {
        Engine.AddScene("title", BuildTitle);
        Engine.AddScene("main", BuildMain);
    }

    /// <summary>
    /// hold KEY N, press KEY, click, click NAME, wait N; false for a line it does not know.
    /// </summary>
    public static bool Run(string line)
    {
        // RemoveEmptyEntries lets extra spaces pass. An empty line gives no words and falls
        // through to the last branch, which returns false.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        KeyCode key;
        int frames;
        // Hold also marks the key as pressed, and Engine clears pressed keys at every frame's end,
        // so GetKeyDown sees it on the first held frame only. With N of zero or less no frame
        // runs: the key is released at once, but its pressed mark lasts into the next frame that
        // runs.
        if (words.Length == 3 && words[0] == "hold" && Enum.TryParse(words[1], out key) && int.TryParse(words[2], out frames))
        {
            Engine.Hold(key);
            Engine.Frame(frames);
            Engine.Release(key);
        }
        else if (words.Length == 2 && words[0] == "press" && Enum.TryParse(words[1], out key))
        {
            // Only marks the key as pressed for one frame; Held is untouched, so GetAxis never
            // sees it.
            Engine.Press(key);
            Engine.Frame();
        }
        else if (words.Length == 1 && words[0] == "click")
        {
            // A bare "click" sets mouse-down for one frame, for scripts that poll
            // GetMouseButtonDown. "click NAME" instead calls a handler directly.
            Engine.Click();
            Engine.Frame();
        }
        else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames))
        {
            // "wait 0" or a negative count runs no frame but still counts as a known command.
            Engine.Frame(frames);
        }
        else
        {
            // This branch takes "click NAME" and every unknown line. A name with no active handler
            // also gives false, so Main reports it the same way as an unknown command.
            return words.Length == 2 && words[0] == "click" && Click(words[1]);
        }
        return true;
    }

    /// <summary>
    /// Calls the handler of an active button or clickable object, as Unity's event system would,
    /// then runs one frame.
    /// </summary>
    static bool Click(string name)
    {
        // Find sees only active scene objects, so a button under an inactive parent cannot be
        // clicked. For example, OK cannot be clicked while Pop is hidden. With duplicate names,
        // the one made first wins.
        GameObject target = GameObject.Find(name);
        Action handler;
        if (target == null || !Buttons.TryGetValue(target, out handler))
        {
            return false;
        }
        // The handler runs between frames, and the frame after it lets the scripts react to what
        // it changed.
        handler();
        Engine.Frame();
        return true;
    }

    /// <summary>
    /// Objects in the camera's view that have a tag, a script or a renderer, then the shown texts.
    /// </summary>
    static void Print()
    {
        Console.WriteLine("frame " + Engine.FrameCount + ", scene " + Engine.SceneName);
        // Only the first active object tagged MainCamera counts. With none active, every object is
        // treated as in view.
        GameObject camera = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault();
        List<GameObject> scene = Engine.Scene();
        foreach (GameObject g in scene)
        {
            Vector3 at = g.transform.position;
            Renderer renderer = g.GetComponent<Renderer>();
            // Only the vertical distance matters. With the camera at y 20, that stage's walls at
            // 11 and 29 print, but the next stage's floor at 31 (distance 11) does not.
            bool inView = camera == null || Math.Abs(at.y - camera.transform.position.y) <= 10;
            // Objects that are untagged, unscripted and undrawn, such as SponePoint, are left out
            // of the list.
            if (inView && (g.tag != "Untagged" || g.GetComponent<MonoBehaviour>() != null || renderer != null))
            {
                // Marks a switched-off renderer, as the Beam and NoLookKabe have from the start.
                string hidden = renderer != null && !renderer.enabled ? " hidden" : "";
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1}] ({2:0.0}, {3:0.0}){4}", g.name, g.tag, at.x, at.y, hidden));
            }
        }
        // A second pass prints the texts after all the objects. Empty or disabled texts are
        // skipped, and line breaks become spaces so each text stays on one output line.
        foreach (GameObject g in scene)
        {
            Text text = g.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "")
            {
                Console.WriteLine("  " + g.name + ": " + text.text.Replace("\n", " "));
            }
        }
    }

    static void BuildTitle()
    {
        // Engine has already emptied its object list before calling a builder; this clears the
        // handlers that belonged to those objects.
        Buttons.Clear();
        TitleGM title = new GameObject("TitleGM").AddComponent<TitleGM>();
        title.Image = Make("Image", 0, 0);
        title.Image.AddComponent<Renderer>();
        // Starts inactive, so Print and Find skip it until something sets it active.
        title.Image.SetActive(false);
        Button("Start", null, title.OnClickStart);
        Button("Setumei", null, title.OnClickSetumei);
    }

    /// <summary>
    /// Ten stages 20 units apart, each walled in with its gem 3 units above the spawn point; stage
    /// I holds one of each stage object, stage VI a guard and a CrashKabe wall for the rocket.
    /// </summary>
    static void BuildMain()
    {
        Buttons.Clear();
        GM gm = new GameObject("GM").AddComponent<GM>();
        // Tagged MainCamera so that Print can find it. Green is a child of the camera and so moves
        // with it.
        gm.Camera = Make("Main Camera", 0, 0, null, "MainCamera");
        gm.Green = Make("Green", 0, 0, gm.Camera.transform);
        gm.Green.AddComponent<Renderer>();
        gm.NokoriT = Label("NokoriT", null, "");
        gm.RokettText = Label("RokettText", null, "R: Clover Rocket");
        gm.Pop = Make("Pop", 0, 0);
        gm.KekkaText = Label("KekkaText", gm.Pop.transform, "");
        Button("OK", gm.Pop.transform, gm.OnClick);
        gm.YOKOKU = Make("YOKOKU", 0, 0);
        gm.YokokuText = Label("YokokuText", gm.YOKOKU.transform, "");
        gm.Hint = Make("Hint", 0, 0);
        gm.HintText = Label("HintText", gm.Hint.transform, "");
        Button("HintOK", gm.Hint.transform, gm.HintOK, "OK");
        Button("Quit", null, gm.Quit);
        gm.SponePoint = Make("SponePoint", 0, 0);
        // Eleven spawn points, Spone0 to Spone10, at y = 20i - 6. Spone0 at -6 is the player's
        // start. SponePoint sits at the origin, so their local positions are also world positions.
        for (int i = 0; i <= 10; i++)
        {
            Make("Spone" + i, 0, 20 * i - 6, gm.SponePoint.transform);
        }

        // Engine.Prefab removes these from the scene list, so they neither print nor get frames.
        // They stay reachable only through the script fields that hold them.
        GameObject ball = Prefab("GunBall", "Untagged", 0.3f);
        ball.AddComponent<GunBall>();
        GameObject card = Prefab("Tranpu", "Toranpu", 0.5f);
        // Engine.Set writes a field by name, private ones too. A misspelt name makes the lookup
        // give null and the call throw.
        Engine.Set(card.AddComponent<Tranpu>(), "TranpuSpeed", 10f);
        GameObject rocket = Prefab("Rokett", "Rokett", 0.5f);
        rocket.AddComponent<Rokett>();

        gm.Player = Make("Player", 0, -6, null, "Player");
        // A solid box with a body: Simulate undoes any move of the player into another solid box,
        // and triggers are checked against it.
        Box(gm.Player, 1, 1, false);
        gm.Player.AddComponent<Rigidbody2D>();
        gm.Player.AddComponent<Animator>();
        Player player = gm.Player.AddComponent<Player>();
        Engine.Set(player, "WalkSpeed", 5f);
        player.Tranpu = card;
        player.RokettPre = rocket;
        player.Green = gm.Green;

        // Each stage is a room 32 wide and 19 high. The floor and ceiling at y - 9 and y + 9 span
        // x -16 to 16, and the side walls at x ±16 span y - 9.5 to y + 9.5.
        for (int i = 0; i < 10; i++)
        {
            float y = 20 * i;
            Wall("Kabe", "Kabe", 0, y - 9, 32, 1);
            Wall("Kabe", "Kabe", 0, y + 9, 32, 1);
            Wall("Kabe", "Kabe", -16, y, 1, 19);
            Wall("Kabe", "Kabe", 16, y, 1, 19);
            GameObject gem = Make("Houseki", 0, y - 3);
            Box(gem, 1, 1, true);
            gem.AddComponent<Houseki>();
        }

        // The beam's world position is (-13, -6), so its 4-high box spans y -8 to -4. The beam,
        // eye and cone are on layer 2, so a Raycast whose mask lacks bit value 4 passes through
        // them.
        GameObject laser = Make("Lazer", -13, -8.3f);
        GameObject beam = Make("Beam", 0, 2.3f, laser.transform, "La");
        beam.layer = 2;
        Box(beam, 0.2f, 4, true);
        beam.AddComponent<Renderer>().enabled = false;
        beam.AddComponent<Lazer>();
        GameObject button = Make("Switch", -9, -2, null, "Swi");
        Box(button, 1, 1, true);
        button.AddComponent<Switch>();
        Wall("Op1", "Op1", -8, 5, 1, 1);
        Wall("Op2", "Op2", -6, 5, 1, 1);
        Wall("CrashKabe", "CrashKabe", -5, -2, 1, 1);
        Wall("NOKabe", "NOKabe", -3, 5, 1, 1);
        Wall("NoLookKabe", "NoLookKabe", 3, 5, 1, 1).AddComponent<Renderer>().enabled = false;
        GameObject moving = Wall("MoveKabe", "Kabe", 0, 6, 2, 0.5f);
        Move move = moving.AddComponent<Move>();
        Engine.Set(move, "Speed", 2f);
        Engine.Set(move, "Kadouiki", 3f);
        Guard(3, 0, ball);
        // Two cameras that differ only in CanStop: true for Camera, false for RedCamera.
        SecurityCamera("Camera", 10, -3.5f, true);
        SecurityCamera("RedCamera", 14, -3.5f, false);

        // This guard and wall sit at y 98, 2 below the centre of the sixth stage at 100.
        Guard(5, 98, ball);
        Wall("CrashKabe", "CrashKabe", -5, 98, 1, 1);

        // Hidden last, after their children exist. Those children stay in the object list but drop
        // out of Scene() and Find while their parent is inactive.
        foreach (GameObject hidden in new[] { gm.Pop, gm.YOKOKU, gm.Hint, gm.Green })
        {
            hidden.SetActive(false);
        }
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent; with no
    /// parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A solid box without a body, so it blocks moving solid bodies but is never moved by physics.
    /// </summary>
    static GameObject Wall(string name, string tag, float x, float y, float width, float height)
    {
        GameObject wall = Make(name, x, y, null, tag);
        Box(wall, width, height, false);
        return wall;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, 0, 0, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Button(string name, Transform parent, Action handler, string label = null)
    {
        // The key is the label's own object, so the name given here, not the label text, is what
        // "click NAME" must match. HintOK shows "OK" but is clicked as HintOK.
        Buttons[Label(name, parent, label ?? name).gameObject] = handler;
    }

    /// <summary>
    /// A moving trigger with a body, kept out of the scene for Instantiate.
    /// </summary>
    static GameObject Prefab(string name, string tag, float size)
    {
        GameObject prefab = Make(name, 0, 0, null, tag);
        Box(prefab, size, size, true);
        prefab.AddComponent<Rigidbody2D>();
        // Removed from the scene only after all its components are added; its children would leave
        // with it.
        Engine.Prefab(prefab);
        return prefab;
    }

    /// <summary>
    /// Child 0 is the eye, whose sight trigger lies 2.5 units ahead of it.
    /// </summary>
    static void Guard(float x, float y, GameObject ball)
    {
        GameObject guard = Make("Keibi", x, y, null, "Police");
        Box(guard, 1, 1, false);
        guard.AddComponent<Animator>();
        guard.AddComponent<Keibi>().GunBallPre = ball;
        GameObject eye = Make("Eye", 0, 0, guard.transform);
        eye.layer = 2;
        // The offset turns with the guard. Unturned at (3, 0), the sight box spans x 1.5 to 4.5
        // and y -4 to -1.
        Box(eye, 3, 3, true).offset = new Vector2(0, -2.5f);
        eye.AddComponent<PlayerKakunin>();
    }

    /// <summary>
    /// Child 0 is the head, whose children are the cone 1.5 units ahead and the cone's sprite.
    /// </summary>
    static void SecurityCamera(string name, float x, float y, bool canStop)
    {
        GameObject camera = Make(name, x, y);
        KeibiCamera script = camera.AddComponent<KeibiCamera>();
        Engine.Set(script, "CanStop", canStop);
        // The camera object itself is registered, so "click Camera" works even though it has no
        // label.
        Buttons[camera] = script.OnClickCamera;
        GameObject head = Make("Head", 0, 0, camera.transform);
        GameObject cone = Make("Cone", 0, 1.5f, head.transform);
        cone.layer = 2;
        Box(cone, 2, 2, true);
        cone.AddComponent<BouhanHantei>();
        Make("ConeSprite", 0, 1.5f, head.transform).AddComponent<Renderer>();
    }
}
