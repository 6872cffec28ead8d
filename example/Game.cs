// The engine's part, on the stand-in of stubs/UnityEngine: builds scenes 0, 1 and 2 of the game's
// scripts, reads a player's commands one a line and prints what the screen shows. Engine scenes are
// not written; art and sounds are blank placeholders with a name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the engine from text. Open installs Build and loads a scene. Each Run applies one
/// command, advances frames and prints what is in view. State lives in the engine's object lists,
/// so commands act on whatever the last frames left there.
/// </summary>
public static class Game
{
    // The UI buttons of the open scene and the method each is wired to.
    static readonly Dictionary<GameObject, Action> buttons = new();
    /// <summary>
    /// Counts, per audio source, how many of its played clips Print has already listed, so each
    /// Print shows only the sounds that are new since the one before.
    /// </summary>
    static readonly Dictionary<AudioSource, int> heard = new();

    public static void Main(string[] args)
    {
        // The scene index comes from the first argument and defaults to 0; a non-numeric argument
        // makes int.Parse throw before anything is built.
        Open(args.Length > 0 ? int.Parse(args[0]) : 0);
        // Commands are read until input ends, when ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
            Run(line);
        // Preferences reach the file only here, after the last line; if the loop ends by an
        // exception, nothing is written.
        PlayerPrefs.Save();
    }

    public static void Open(int scene)
    {
        // Build must be set before the load, because the engine calls it when the frame ends with
        // a pending load.
        Engine.Build = Build;
        // LoadScene only records the index; Step's first frame then builds the scene and its
        // second frame runs the new objects' Awake, Start and Update before Print.
        SceneManager.LoadScene(scene);
        Step();
        Print();
    }

    public static void Run(string line)
    {
        // Splits off the command word and keeps the rest whole: "tap Level 3" gives "tap" and
        // "Level 3". An empty line gives "" and falls to default.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        // Both lookups give null when no active object of that name is in view; bird is needed
        // only by pass and hit.
        GameObject target = OnScreen(arg);
        GameObject bird = OnScreen("Bird");
        // Every accepted command advances one frame, except wait, which sets its own count.
        int frames = 1;
        switch (words[0])
        {
            // The touch lands on the frontmost collider at the target's place, which can be
            // another object. Lock i sits at z -1 in front of BG i, so "tap BG3" reaches Lock3
            // while it is active. With no enabled collider there, the line falls to default.
            case "tap" when target != null && Touch(target) is GameObject touched:
                touched.SendMessage("OnMouseDown");
                touched.SendMessage("OnMouseUp");
                break;
            // Only objects registered through Button in the current scene can be clicked, because
            // Build clears the table.
            case "click" when target != null && buttons.TryGetValue(target, out Action wired):
                wired();
                break;
            // "key Escape" parses the enum name; the key is down only during the next frame,
            // because Frame clears the keys at its end.
            case "key" when Enum.TryParse(arg, out KeyCode key):
                Engine.Press(key);
                break;
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // At 60 frames a second, "wait 1.5" gives 90 frames. "wait 0" or a negative time
                // runs no frame and only prints.
                frames = (int)Math.Round(seconds * 60);
                break;
            // The target's collider must exist and be enabled. Its scripts get OnTriggerEnter2D
            // with the bird's collider as the argument.
            case "pass" when bird != null && target?.GetComponent<Collider2D>() is { enabled: true }:
                target.SendMessage("OnTriggerEnter2D", bird.GetComponent<Collider2D>());
                break;
            case "hit" when bird != null:
                bird.SendMessage("OnCollisionEnter2D", new Collision2D());
                break;
            default:
                // Returning here skips the frames and the print, so a rejected line leaves the
                // game as it was.
                Console.WriteLine("can't: unknown command, or nothing of that name on screen: " + line);
                return;
        }
        // A load in any of these frames builds the new scene, and the remaining frames run in it.
        for (int i = 0; i < frames; i++)
            Step();
        Print();
    }

    /// <summary>The active object of that name in the camera's view, x within 7.6 of the origin.</summary>
    public static GameObject OnScreen(string name) =>
        Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name && InView(t))?.gameObject;

    /// <summary>
    /// Only x is tested, so objects far above or below the origin still count as in view.
    /// </summary>
    static bool InView(Transform t) => Math.Abs(t.position.x) <= 7.6f;

    // A touch lands on the frontmost enabled collider at the target's place.
    static GameObject Touch(GameObject target)
    {
        // A box covers the point when the point lies within half its size on x and on y of the
        // collider's world position; scale is not applied. Lowest z is frontmost, and OrderBy is
        // stable, so ties keep creation order.
        Vector3 at = target.transform.position;
        return Object.FindObjectsOfType<BoxCollider2D>()
            .Where(c => c.enabled && Math.Abs(c.transform.position.x - at.x) <= c.size.x / 2 && Math.Abs(c.transform.position.y - at.y) <= c.size.y / 2)
            .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
    }

    // A frame, and when it loaded a scene, that scene's first frame.
    static void Step()
    {
        // Frame returns true when it built a scene. The extra frame gives that scene its Awake and
        // Start; a load in that frame is not followed by another.
        if (Engine.Frame())
            Engine.Frame();
    }

    static void Print()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        // Lists the active objects in view, in creation order.
        foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(InView))
        {
            GameObject o = t.gameObject;
            // Text on a UI Text wins over a TextMesh on the same object.
            string text = o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text;
            // Alpha comes from a UI Text, else a SpriteRenderer, else 1, and is printed only when
            // below 1.
            float alpha = o.GetComponent<Text>()?.color.a ?? o.GetComponent<SpriteRenderer>()?.color.a ?? 1;
            Texture image = o.GetComponent<RawImage>()?.texture;
            // Each part is added only when it applies, so an object with nothing but a collider at
            // x 15.29 prints its name and " at x 15.29".
            Console.WriteLine("  " + o.name + (text != null ? " \"" + text + "\"" : "")
                + (o.GetComponent<SpriteRenderer>()?.sprite is Sprite s ? " [" + s.name + "]" : "")
                + (image != null ? " (" + image.width + " x " + image.height + ")" : "")
                + (o.GetComponent<Collider2D>() != null ? " at x " + t.position.x.ToString("0.00", CultureInfo.InvariantCulture) : "")
                + (alpha < 1 ? " alpha " + alpha.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        }
        var sounds = new List<string>();
        // Sources on inactive objects are skipped without updating their count, so their sounds
        // appear once they are active again.
        foreach (AudioSource a in Object.FindObjectsOfType<AudioSource>())
        {
            // A source seen for the first time starts at 0. With 3 clips played and 1 already
            // heard, the last two are listed.
            sounds.AddRange(a.played.Skip(heard.GetValueOrDefault(a)).Select(c => c.name));
            heard[a] = a.played.Count;
        }
        Console.WriteLine("  sounds: " + string.Join(", ", sounds) + " (volume " + AudioListener.volume + ")");
    }

    /// <summary>
    /// The engine calls this after destroying every object not kept, so only kept objects survive
    /// into the new scene.
    /// </summary>
    static void Build(int scene)
    {
        // Buttons of the previous scene are dropped here; each scene registers its own.
        buttons.Clear();
        // Every scene gets an ads object.
        Add<AdMgmt>("ads");
        if (scene == 0)
        {
            GameObject items = Make("IapItems", null, 0, 0, -1), blank = Make("Blank", null, 0, 0, -2);
            // CloseIAPPanel is a child of items, so it is inactive and cannot be found or tapped
            // until items is shown.
            foreach (IAPController iap in new[] { Touchable<IAPController>("IAPButton", null, -3, -3), Touchable<IAPController>("CloseIAPPanel", items, 3, 3) })
            {
                iap.IapItems = items;
                iap.Blank = blank;
            }
            // Hiding the parents after their children are made hides the children as well, through
            // activeInHierarchy.
            items.SetActive(false);
            blank.SetActive(false);
        }
        else if (scene == 1)
        {
            var ls = Add<LockScript>("LockScript");
            ls.maxLock = 8;
            // Slot 0 stays null, since level 0 gets no lock.
            ls.locklvl = new GameObject[10];
            ls.sp = Sprites("level", 10);
            GameObject popup = Make("UnlockBlank", null, 0, 0, -5), slider = Make("slider");
            ls.LvlTex = Add<SpriteRenderer>("LvlTex", popup).gameObject;
            var levels = new List<LvlMgmt>();
            for (int i = 0; i < 10; i++)
            {
                // Panels sit 15.29 apart on the slider, so with the slider at 0 only Level0 is
                // within the 7.6 view.
                GameObject panel = Make("Level" + i, slider, 15.29f * i);
                levels.Add(Touchable<LvlMgmt>("BG" + i, panel));
                if (i > 0)
                {
                    // At local z -1 the lock is in front of its BG, so taps on a locked level
                    // reach the lock.
                    levels.Add(Touchable<LvlMgmt>("Lock", panel, 0, 0, -1));
                    ls.locklvl[i] = levels[^1].gameObject;
                }
            }
            var cost = Add<TextMesh>("uLockCostTxt", popup);
            var popupName = Add<TextMesh>("PopupLvlNm", popup);
            // These three are added last, so levels[^3], [^2] and [^1] below are Yes, No and
            // Cancel.
            levels.AddRange(new[] { Touchable<LvlMgmt>("Yes", popup, -2, -3), Touchable<LvlMgmt>("No", popup, 2, -3), Touchable<LvlMgmt>("Cancel", popup, 0, -3) });
            Text avlD = Label("AvlD", "");
            var sound = Add<AudioSource>("sound");
            AudioClip click = new AudioClip { name = "click" };
            // Every level script, including Yes, No and Cancel, shares the same popup, texts and
            // sound.
            foreach (LvlMgmt lm in levels)
            {
                (lm.uLockCostTxt, lm.AvlD, lm.UnlockBlank, lm.BtnSound, lm.PlayBtnSound) = (cost, avlD, popup, sound, click);
                (lm.yesBtn, lm.noBtn, lm.canBtn) = (levels[^3].gameObject, levels[^2].gameObject, levels[^1].gameObject);
            }
            // Both arrows get both arrow objects and the same slider and name texts.
            Lvltransition left = Touchable<Lvltransition>("LeftArrow", null, -6), right = Touchable<Lvltransition>("RightArrow", null, 6);
            var lvlName = Add<TextMesh>("LvlName", null, 0, 4);
            foreach (Lvltransition arrow in new[] { left, right })
            {
                (arrow.left, arrow.right, arrow.slider, arrow.LvlName, arrow.PopupLvlNm) = (left.gameObject, right.gameObject, slider, lvlName, popupName);
                (arrow.AsPlaySound, arrow.AcPlyBtnSound) = (sound, click);
            }
            // Back is wired to the left arrow's instance only.
            Button("BackBtn", left.BackBtnPress);
            // AdMgmt.Am is read when the button is clicked, not when the scene is built.
            Button("RewardBtn", () => AdMgmt.Am.ShowRewardedAd());
            popup.SetActive(false);
        }
        else
        {
            var gc = Add<GCScript>("GameController");
            // The sound source is on the GameController object itself.
            gc.As = gc.gameObject.AddComponent<AudioSource>();
            gc.sounds = new[] { "score", "gem", "flap", "gameover" }.Select(n => new AudioClip { name = n }).ToArray();
            gc.cam = Add<Camera>("cam");
            gc.scoretxt = Label("scoretxt", "Score : 0");
            gc.disText = Label("disText", " 0");
            gc.dimText = Label("dimText", "0");
            gc.HighScoreTxt = Label("HighScoreTxt", "High Score : 0");
            gc.newRecTxt = Label("newRecTxt", "New Record !");
            gc.Gamenm = Make("Gamenm");
            gc.gameOvertxt = Label("gameOvertxt", "Game Over").gameObject;
            gc.Bg = Make("Bg");
            // Share is a child of Bg, so click finds it only while Bg is active and in view.
            Button("Share", gc.ShareImage, gc.Bg);
            gc.Btn = Button("Btn", gc.TapToContinue);
            Label("TryAgain", "Tap To Continue", gc.Btn);
            gc.raw = Add<RawImage>("raw");
            Add<RawImage>("Screenshot", gc.raw.gameObject);

            // The bird starts at x -2, one step in front at z -1.
            var bird = Touchable<BirdController>("Bird", null, -2, 0, -1);
            bird.Bird = bird.gameObject;
            bird.TapImage = Make("TapImage");
            bird.sp = Sprites("bird", 10);
            // These are added after the BirdController, but its Awake runs only in a later frame,
            // when they are already there.
            bird.gameObject.AddComponent<Rigidbody2D>();
            bird.gameObject.AddComponent<Animator>();
            bird.gameObject.AddComponent<SpriteRenderer>();
            Sprite[] backgrounds = Sprites("background", 9), grounds = Sprites("ground", 8);
            for (int k = 1; k <= 2; k++)
            {
                // k=1 and k=2 place the copies at x 0 and x 20, side by side; ground at z 5 is in
                // front of background at z 10.
                GameObject bg = Scroller("Background" + k, 20 * k - 20, 0, 10, backgrounds, false);
                // Each pipe and gem is a child of its background copy, so they move with it.
                Touchable<ObstacleMgmt>("Pipe" + k, bg, 4);
                Touchable<DimTrigMgmt>("Gem" + k, bg, -4, 2).gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "gem" };
                Scroller("Ground" + k, 20 * k - 20, -4.5f, 5, grounds, true);
            }
            gc.newRecTxt.gameObject.SetActive(false);
            gc.Gamenm.SetActive(false);
            gc.gameOvertxt.SetActive(false);
        }
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var o = new GameObject(name);
        // The parent is set before the position, so x, y and z are relative to the parent.
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
        Make(name, parent, x, y, z).AddComponent<T>();

    // An object that can be touched: the script on it with a collider.
    static T Touchable<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new()
    {
        T script = Add<T>(name, parent, x, y, z);
        // The collider keeps its default size unless the caller sets one, as Scroller does.
        script.gameObject.AddComponent<BoxCollider2D>();
        return script;
    }

    static Text Label(string name, string text, GameObject parent = null)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Action wired, GameObject parent = null)
    {
        GameObject button = Make(name, parent);
        // Each call makes a new object, so no entry is replaced.
        buttons[button] = wired;
        return button;
    }

    /// <summary>
    /// Names run from name0 to the count minus one: Sprites("level", 10) gives level0 to level9.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    // A background or ground copy, 20 wide, that loops in front of the camera.
    static GameObject Scroller(string name, float x, float y, float z, Sprite[] sprites, bool ground)
    {
        var loop = Touchable<loopnbg>(name, null, x, y, z);
        (loop.sp, loop.isGround) = (sprites, ground);
        // 20 by 10, so a tap anywhere over the copy's area lands on it unless something with a
        // lower z covers the point.
        loop.GetComponent<BoxCollider2D>().size = new Vector2(20, 10);
        loop.gameObject.AddComponent<SpriteRenderer>();
        return loop.gameObject;
    }
}
