// The example host: does the Unity player's part on the engine stand-in in ../stubs. It builds the
// game's four scenes, loads "Splash", and reads commands, one a line, until the input ends or the
// game quits: wait S, tap NAME, call [Script.]Method [ARG], set Script.field VALUE, key KEYCODE, show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Counts the colliders made by Colliders, so each one gets an x of its own: 1, 2, 3 and so on.
    /// Neither a scene load nor Start resets it, so the numbers keep rising across scenes and
    /// across runs in one process. Only their being distinct matters, since Physics.Raycast matches
    /// an object within 0.5 of the tap.
    /// </summary>
    static int colliders;

    public static void Main()
    {
        // The engine's state is all static, so Start sets it up before the first command is read.
        Start();
        string line;
        // The quit flag is tested before the next line is read, so once the game calls
        // Application.Quit the remaining input is left unread.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            try
            {
                // A failing command prints its message and the loop goes on with the next line.
                // Script methods are invoked without wrapping their exceptions, so the message is
                // the script's own.
                Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error " + e.Message);
            }
        }
    }

    /// <summary>
    /// A new run: no PlayerPrefs yet, the time scale and volume at 1, and "Splash" loaded.
    /// </summary>
    public static void Start()
    {
        // Clears the values a previous run in the same process can leave behind: stored prefs,
        // time scale, volume and the quit flag. Engine's clock and frame count keep running.
        // LoadScene empties the objects, behaviours, coroutines and invokes itself.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Application.quitting = false;
        // The splash scene holds a single object carrying the Splash script, and the other three
        // scenes are built by the methods below.
        Engine.scenes["Splash"] = () => new GameObject("Splash").AddComponent<Splash>();
        Engine.scenes["Main Menu"] = MainMenu;
        Engine.scenes["Level1"] = Level;
        Engine.scenes["Game Over"] = Results;
        // LoadScene builds the scene, then wakes whatever is active with Awake and OnEnable. Start
        // and Update wait for the first Engine.Frame, which the first command brings.
        Engine.LoadScene("Splash");
    }

    public static void Do(string line)
    {
        // The line splits into at most three parts, so a set value or call argument keeps any
        // inner spaces: "set T.f a b" gives the value "a b". A blank line gives no words, and the
        // null case skips it without a frame.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // The duration becomes whole frames of Engine.frameTime, 1/32 s: "wait 2.1" is
                // 67.2, rounded to 67 frames, and "wait 0.1" is 3 frames. Under a time scale of 0
                // the frames still run but the clock stands still. The loop stops early once the
                // game quits.
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.frameTime); i > 0 && !Application.quitting; i--)
                    Engine.Frame();
                // wait has already run its own frames, so it skips the closing frame at the end of
                // Do.
                return;
            case "tap":
                // Find also returns inactive objects, so a tap on a hidden button still moves the
                // pointer there. Only the raycast, which skips inactive objects, decides whether
                // anything is hit.
                Input.mousePosition = Find(words[1]).transform.position;
                // The mouse-up, like a key below, lasts for the single frame at the end of Do, and
                // Frame clears it afterwards.
                Input.mouseUp = true;
                break;
            case "key":
                Input.heldKey = Enum.Parse<KeyCode>(words[1]);
                break;
            case "call":
                var target = words[1].Split('.');
                // "call Script.Method" picks the active script of that class. A bare "call Method"
                // picks the first active script, in object order, that has a public method of that
                // name.
                var script = Script(target.Length > 1 ? target[0] : null, target.Last());
                var method = script.GetType().GetMethod(target.Last());
                // A one-parameter method gets the third word as a string, or null if there is
                // none: "call LevelSelection.LoadLevel Level13" passes "Level13". Any other method
                // is called with no arguments.
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 1 ? new object[] { words.ElementAtOrDefault(2) } : null, null);
                break;
            case "set":
                var field = words[1].Split('.');
                // set always names the class, so the owner is found by type alone, and the field
                // must be public.
                var owner = Script(field[0], null);
                var info = owner.GetType().GetField(field[1]);
                // The text is converted to the field's type with the invariant culture, such as
                // "true" for a bool or "0.5" for a float, whatever the machine's locale.
                info.SetValue(owner, Convert.ChangeType(words[2], info.FieldType, CultureInfo.InvariantCulture));
                break;
            case "show":
                // show runs no frame, so it can sit between commands without moving the game on.
                Console.WriteLine("scene " + Engine.sceneName);
                foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
                {
                    // A UI Text wins over a TextMesh when an object has both, and an object with
                    // neither prints only its name.
                    var text = o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text;
                    Console.WriteLine("  " + o.name + (text == null ? "" : ": " + text));
                }
                // The prefs print in key order, since they are kept in a sorted dictionary.
                Console.WriteLine("  prefs " + string.Join(", ", PlayerPrefs.all.Select(p => p.Key + "=" + p.Value)));
                return;
            case null:
                return;
            default:
                // Main catches this and prints it as "error unknown command: " followed by the
                // line.
                throw new ArgumentException("unknown command: " + line);
        }
        // Every command that acts on the game (tap, key, call, set) ends with one frame, so the
        // game answers before the next line. A scene asked for with Application.LoadLevel loads at
        // the end of this frame.
        Engine.Frame();
    }

    /// <summary>
    /// Searches every object of the current scene, active or not, and returns the first one with
    /// that name.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);

    // The active script of that type, or the first active one with that public method.
    static MonoBehaviour Script(string type, string method) =>
        Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(typeof(MonoBehaviour)) as MonoBehaviour)
            .FirstOrDefault(s => s != null && (type == null || s.GetType().Name == type) && (method == null || s.GetType().GetMethod(method) != null))
        ?? throw new ArgumentException("no active script for " + type + "." + method);

    /// <summary>
    /// Gives each named field of the script the object of that name, made where it isn't there yet,
    /// or its component of the field's type: "field=object" names another object, "field:N" an array
    /// of N (field0, field1 ...). Materials, sprites and clips are blank art with that name.
    /// </summary>
    static void Wire(MonoBehaviour script, string fields)
    {
        // Entries split on whitespace. For "vehicleList=VehicleList:3" the field vehicleList gets
        // a three-element array built from VehicleList0, VehicleList1 and VehicleList2. With no
        // "=", the field's own name is used as the object's name.
        foreach (var entry in fields.Split())
        {
            var parts = entry.Split(':');
            var names = parts[0].Split('=');
            var field = script.GetType().GetField(names[0]);
            // For an array field, make builds one element of the element type.
            var type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // A GameObject field gets the object itself. A component field gets that object's
            // component of the type or a derived one, added if missing. Any other field gets a
            // fresh asset. Obj reuses objects by name, so two fields naming the same object, even
            // in different scripts, share it.
            Func<string, object> make = name => type == typeof(GameObject) ? Obj(name)
                : typeof(Component).IsAssignableFrom(type) ? Obj(name).GetComponent(type) ?? Obj(name).AddComponent(type)
                : Asset(type, name);
            if (parts.Length == 1)
            {
                field.SetValue(script, make(names.Last()));
                continue;
            }
            // The count after the colon is the array length and must parse as an int.
            var array = Array.CreateInstance(type, int.Parse(parts[1]));
            for (int i = 0; i < array.Length; i++)
                array.SetValue(make(names.Last() + i), i);
            field.SetValue(script, array);
        }
    }

    static GameObject Obj(string name, string parent = null)
    {
        // Only objects of the current scene are searched, since LoadScene clears the list. A
        // parent that does not exist yet is made by the recursive call.
        var o = Engine.objects.FirstOrDefault(x => x.name == name) ?? new GameObject(name);
        // Naming a parent for an object Wire already made only re-parents it. The scene builders
        // use this to group buttons under panels that are then hidden together.
        if (parent != null)
            o.transform.parent = Obj(parent).transform;
        return o;
    }

    static object Asset(Type type, string name)
    {
        // The type must be a UnityEngine.Object with a public parameterless constructor. Each call
        // makes a new instance, so two fields naming the same asset get separate ones.
        var asset = (UnityEngine.Object)Activator.CreateInstance(type);
        asset.name = name;
        return asset;
    }

    static void Each(string names, Action<GameObject> act)
    {
        foreach (var name in names.Split())
            act(Obj(name));
    }

    /// <summary>
    /// Hiding during a scene build wakes and stops nothing, because Engine.Refresh waits until the
    /// build ends. A script on a hidden object then gets no Awake or OnEnable until it is shown.
    /// </summary>
    static void Hide(string names) => Each(names, o => o.SetActive(false));

    // World-space buttons: a collider at a place of its own, where a tap lands.
    static void Colliders(string names) => Each(names, o =>
    {
        o.AddComponent<Collider>();
        // A y of 10 keeps these away from objects left at the origin and from the spawn points on
        // y 0. The x step of 1 exceeds the raycast's 0.5 reach, so a tap here hits only this
        // collider.
        o.transform.position = new Vector3(++colliders, 10, 0);
    });

    static void MainCamera(string name)
    {
        var camera = Obj(name);
        // Camera.main looks for the first active object with this tag that has a Camera, so each
        // scene makes one.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static void MainMenu()
    {
        MainCamera("Main Camera");
        var vehicles = Obj("vehicleSelectionScript").AddComponent<VehicleSelection>();
        var levels = Obj("levelSelectionScript").AddComponent<LevelSelection>();
        Wire(vehicles, "totalEarningTxt lockedImage rightButton leftButton vehicleList=VehicleList:3 unlockDialog insuficientCash"
            + " Car_Specs:3 vehcicleselectionPanel=vehicleSelectionPanel mainMenuPanel levelSelectionPanel loading mainMenuScript"
            + " levelSelectionScript vehicleSelectionScript banner buyBtn ColorPanel materials:3 manmaterial:4 bodytexurepanelbg"
            + " soundOnButton soundOffButton tilthighlight touchhighlight exitDialog freecashobj");
        // The scene is still being built, so the script has not woken yet, and these prices are in
        // place before its Awake at the end of LoadScene.
        vehicles.Vehicle2Price = 300;
        vehicles.Vehicle3Price = 600;
        Wire(levels, "levelButton:20 loading lockDialog lockDialogOkButton levelSelectionPanel vehicleSelectionPanel mainMenuScript"
            + " levelSelectionScript vehicleSelectionScript banner VehicleList:3 totalEarningTxt player");
        // With the OK button under the lock dialog, hiding the dialog also takes the button out of
        // reach of taps.
        Obj("lockDialogOkButton", "lockDialog");
        for (int i = 0; i < 20; i++)
        {
            // These are the objects Wire made for levelButton:20. Under levelSelectionPanel,
            // hiding the panel hides all twenty buttons.
            Obj("levelButton" + i, "levelSelectionPanel");
            // The lock image starts opaque white, since Color32's 255 converts to an alpha of 1.
            Obj("lock" + i, "levelButton" + i).AddComponent<Image>().color = new Color32(255, 255, 255, 255);
            Obj("stars" + i, "levelButton" + i);
            // Button i gets three hidden stars, star{i}_0 to star{i}_2, under stars{i}.
            for (int s = 0; s < 3; s++)
                Obj("star" + i + "_" + s, "stars" + i).SetActive(false);
            Colliders("levelButton" + i);
        }
        Colliders("lockDialogOkButton");
        Each("man1 man2", o => o.AddComponent<Renderer>());
        Obj("man1").tag = "1";
        Obj("man2").tag = "2";
        // VehicleList0 and Car_Specs0 stay visible as the first choice. levelSelectionScript is
        // hidden, so its script stays asleep until it is shown.
        Hide("unlockDialog insuficientCash exitDialog freecashobj lockDialog loading levelSelectionPanel levelSelectionScript"
            + " mainMenuPanel mainMenuScript VehicleList1 VehicleList2 Car_Specs1 Car_Specs2");
    }

    static void Level()
    {
        var hud = Obj("HudCameraScript").AddComponent<HudCameraScript>();
        Wire(hud, "levelStrip levelStrips:20 pauseMenu Vehicle OutSideCamera steering timeRemaning lifesRemaining ObjectiveDialog"
            + " ExcavatorhelpScreenPanel skipBtn SkipLevelDialog Loading parkingPoint loaderspawnobj LoaderList:3 help helpdumptruck");
        // An Animation on these two objects prints each clip played on them.
        Each("levelStrip lifesRemaining", o => o.AddComponent<Animation>());
        MainCamera("OutSideCamera");
        // The follow script puts OutSideCamera behind Vehicle in every LateUpdate.
        Obj("OutSideCamera").AddComponent<SmoothFollowCSharp>().target = Obj("Vehicle").transform;
        Obj("animals").tag = "animal";
        for (int i = 0; i < 20; i++)
        {
            // Spawn point i sits at x = 10 + 10i, so spawnPoint0 is at 10 and spawnPoint19 at 200,
            // all on y 0.
            Obj("spawnPoint" + i, "loaderspawnobj").transform.position = new Vector3(10 + i * 10, 0, 0);
            Obj("parkingPoint" + i, "parkingPoint");
            Obj("animal" + i, "animals");
        }
        // The three loaders carry DriveScript and start hidden.
        Each("LoaderList0 LoaderList1 LoaderList2", o => o.AddComponent<DriveScript>());
        Hide("pauseMenu ObjectiveDialog ExcavatorhelpScreenPanel SkipLevelDialog Loading help LoaderList0 LoaderList1 LoaderList2");
    }

    static void Results()
    {
        MainCamera("Main Camera");
        var results = Obj("GameOver").AddComponent<GameOver>();
        // These buttons are made under their groups before Wire runs, so Wire reuses them and
        // hiding "buttons" or "dialog" hides the buttons inside.
        Obj("restartButton", "buttons");
        Obj("mainMenuButton", "buttons");
        Obj("dialogYesButton", "dialog");
        Obj("faceBookButton", "dialog");
        Wire(results, "crash timeUp levelComplete buttons restartButton mainMenuButton nextButton loading earningTxt timeTxt levelTxt"
            + " dialog dialogYesButton faceBookButton rateusnew levelCompleteClip gameOverClip skippedLevelText levelSkippedDialog"
            + " NextButtonSkip bgonoff");
        // The three result texts are TextMesh components, which show and the tests read when there
        // is no UI Text.
        Each("earningTxt timeTxt levelTxt", o => o.AddComponent<TextMesh>());
        Colliders("restartButton mainMenuButton nextButton dialogYesButton faceBookButton");
        // nextButton starts hidden even though it has a collider, so a tap on it hits nothing
        // until it is shown.
        Hide("crash timeUp levelComplete nextButton loading dialog rateusnew levelSkippedDialog NextButtonSkip");
    }
}
