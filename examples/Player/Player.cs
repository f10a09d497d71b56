// The host in place of the Unity player: it builds each scene, plays frames and reads the user's commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Nuro.Utils;
using Nuro.VRWeb.Core.Rig;
using Nuro.VRWeb.Player;
using Nuro.VRWeb.Portal;
using Nuro.VRWeb.Tracking;
using Nuro.VRWeb.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRWeb.Core.HopperRoot;
using VRWeb.Core.Scene;
using VRWeb.UI;

/// <summary>
/// Plays the program with no Unity scene files: each scene name maps to a method that builds its
/// objects in code, and each input line becomes a command that plays frames, prints objects, types,
/// clicks, touches or calls a HopperProvider method.
/// </summary>
public static class Player
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Directory.CreateDirectory("PlayerData").FullName;
        Start(args);
        // Application.Quit only raises quitting, so this handler is what ends the process, with
        // exit code 0.
        Application.quitting += () => Environment.Exit(0);
        string line;
        // The program ends when standard input closes and ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>Loads Hopper (not for AnimateMe), then the scene named first; the rest is the program's command line.</summary>
    public static void Start(params string[] args)
    {
        // Clears all objects, queued and loaded scenes and the frame count, so each Start begins
        // from nothing.
        Engine.Reset();
        SceneManager.scenes["AnimateMe"] = AnimateMe;
        // Hopper parses only what follows the scene name, so FastBoot -vrml X gives it -vrml X;
        // args needs at least the scene name.
        SceneManager.scenes["Hopper"] = () => Hopper(args[1..]);
        SceneManager.scenes["RigScene"] = RigScene;
        SceneManager.scenes["FastBoot"] = () => new GameObject("FastBootController").AddComponent<FastBootController>();
        SceneManager.scenes["SettingsRoom"] = SettingsRoom;
        SceneManager.scenes["Bratalin"] = () => new GameObject("HopperProvider").AddComponent<HopperProvider>();
        // Both loads are only queued and are built at the end of the next frame, so a script needs
        // a wait before it can dump or click; Hopper loads Single first, and the named scene is
        // added beside it.
        if (args[0] != "AnimateMe")
        {
            SceneManager.LoadScene("Hopper");
        }
        SceneManager.LoadScene(args[0], LoadSceneMode.Additive);
    }

    public static void Do(string line)
    {
        // type FirstName Ann splits into type and FirstName Ann; an unknown command word does
        // nothing.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // At 1/64 s a frame, wait 0.5 plays 32 frames and wait 0.1 plays 7, the first
                // count that reaches 0.1 s; zero or less plays none.
                float end = Time.time + float.Parse(rest, CultureInfo.InvariantCulture);
                while (Time.time < end)
                {
                    Engine.PlayFrame();
                }
                break;
            case "dump":
                Console.WriteLine("loaded: " + string.Join(", ", SceneManager.scenes.Keys.Where(name => SceneManager.GetSceneByName(name).isLoaded)));
                foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
                {
                    Dump(root, "");
                }
                break;
            case "type":
                string[] field = rest.Split(' ', 2);
                // The value is the rest of the line, spaces included: type AvatarPrefabName avatar
                // 2.0 sets avatar 2.0. Find throws when no active object matches.
                Find(field[0]).GetComponent<TMP_InputField>().text = field.Length > 1 ? field[1] : "";
                break;
            case "click":
                Find(rest).GetComponent<Button>().onClick.Invoke();
                break;
            case "touch":
                Find(rest).SendMessage("OnTriggerEnter", null);
                break;
            case "call":
                string[] arguments = rest.Split(' ');
                MethodInfo method = typeof(HopperProvider).GetMethod(arguments[0]);
                // Parameter i takes word i + 1 through Argument, an array parameter gets an empty
                // array, and the HopperProvider registered with HopperRoot runs the method: call
                // SetAvatarPosition 1,0,2 1,0,0 passes two Vector3 values, and a void method
                // prints an empty line.
                object result = method.Invoke(HopperRoot.Get<HopperProvider>(), method.GetParameters()
                    .Select((parameter, i) => parameter.ParameterType.IsArray ? Array.CreateInstance(parameter.ParameterType.GetElementType(), 0) : Argument(parameter.ParameterType, arguments[i + 1])).ToArray());
                Console.WriteLine(result);
                break;
        }
    }

    /// <summary>
    /// Only Vector3 is converted, from x,y,z with invariant decimals; any other type gets the text
    /// as it is.
    /// </summary>
    private static object Argument(Type type, string text)
    {
        float[] xyz = type == typeof(Vector3) ? text.Split(',').Select(number => float.Parse(number, CultureInfo.InvariantCulture)).ToArray() : null;
        return xyz == null ? text : new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    /// <summary>The first active object of that name, or showing that text.</summary>
    private static GameObject Find(string name) => Engine.Objects.First(o => o.activeInHierarchy && (o.name == name || o.GetComponent<TMP_Text>()?.text == name));

    /// <summary>
    /// One line per object, two more spaces per level: name, (inactive) when its own flag is off,
    /// the renderer's material, TMP text in quotes and input text in brackets, as in FirstName
    /// [Ann]; the tests search these lines.
    /// </summary>
    private static void Dump(GameObject gameObject, string indent)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        TMP_Text text = gameObject.GetComponent<TMP_Text>();
        TMP_InputField field = gameObject.GetComponent<TMP_InputField>();
        Console.WriteLine(indent + gameObject.name + (gameObject.activeSelf ? "" : " (inactive)") + (renderer == null ? "" : " " + renderer.material)
            + (text == null ? "" : " \"" + text.text + "\"") + (field == null ? "" : " [" + field.text + "]"));
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Dump(gameObject.transform.GetChild(i).gameObject, indent + "  ");
        }
    }

    private static GameObject Add(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    private static Transform Add(string name, Transform parent, Vector3 position)
    {
        Transform part = Add(name, parent).transform;
        part.position = position;
        return part;
    }

    /// <summary>Sets a serialized field, as Unity does when it loads a scene.</summary>
    private static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Builds one ButtonLamp with a lamp renderer per ButtonLamp.eColor value, all given to
    /// ControlAnimateLights, then one monitor that is on and one that is off.
    /// </summary>
    private static void AnimateMe()
    {
        ControlAnimateLights lights = new GameObject("Lights").AddComponent<ControlAnimateLights>();
        lights.controls = new List<ButtonLamp>();
        foreach (ButtonLamp.eColor color in Enum.GetValues<ButtonLamp.eColor>())
        {
            ButtonLamp button = new GameObject(color + " Button").AddComponent<ButtonLamp>();
            button.lightColor = color;
            button.lamp = Add("lamp", button.transform).AddComponent<Renderer>().transform;
            lights.controls.Add(button);
        }
        foreach (bool on in new[] { true, false })
        {
            Monitor monitor = new GameObject(on ? "Monitor On" : "Monitor Off").AddComponent<Monitor>();
            monitor.on = on;
            monitor.screenImage = on ? 5 : 0;
            monitor.screen = Add("screen", monitor.transform).AddComponent<Renderer>().transform;
        }
    }

    /// <summary>
    /// The parser's Parameters are set as soon as it is added, before the scene, portal and popup
    /// managers are added.
    /// </summary>
    private static void Hopper(string[] commandLine)
    {
        GameObject root = new GameObject("Hopper");
        root.AddComponent<HopperRoot>();
        root.AddComponent<CommandlineParser>().Parameters = CommandlineParser.Parse(commandLine);
        root.AddComponent<SceneHandler>();
        root.AddComponent<PortalManager>();
        root.AddComponent<PopupManager>();
    }

    private static void RigScene()
    {
        UserRig rig = new GameObject("UserRig").AddComponent<UserRig>();
        rig.gameObject.AddComponent<ViewModeSwitcher>();
        rig.gameObject.AddComponent<RigPositioner>();
        // Head 1.7 up, hands 0.3 to each side, 1.2 up and 0.3 ahead; after SetAvatarPosition 1,0,2
        // facing x, the tests expect the right hand at (1.30, 1.20, 1.70).
        rig.HeadTransform = Add("Head", rig.transform, new Vector3(0, 1.7f, 0));
        rig.LeftHand = Add("LeftHand", rig.transform, new Vector3(-0.3f, 1.2f, 0.3f));
        rig.RightHand = Add("RightHand", rig.transform, new Vector3(0.3f, 1.2f, 0.3f));
        GameObject fader = new GameObject("ScreenFader");
        fader.AddComponent<Renderer>();
        fader.AddComponent<ScreenFader>();
    }

    /// <summary>Its buttons are named after the methods they call.</summary>
    private static void SettingsRoom()
    {
        SettingsRoomManager manager = new GameObject("SettingsRoomManager").AddComponent<SettingsRoomManager>();
        Transform room = new GameObject("SettingsRoom").transform;
        room.gameObject.SetActive(false);
        // Set finds each field by its exact private name, so a renamed field makes GetField give
        // null and Set throw.
        Set(manager, "m_SceneRoot", room.gameObject);
        foreach (string part in new[] { "User", "Avatar" })
        {
            GameObject list = Add(part + "List", room);
            // Lists and no-entry texts go in as GameObjects, while error texts and input fields go
            // in as components; Entry, with a button, a text and a trigger forwarder, is the first
            // row of each list.
            Set(manager, "m_" + part + "List", list);
            GameObject entry = Add("Entry", list.transform);
            entry.AddComponent<TriggerForwarder>();
            entry.AddComponent<Button>();
            entry.AddComponent<TMP_Text>();
            TMP_Text none = Add("No" + part + "Defined", room).AddComponent<TMP_Text>();
            none.text = "no " + part.ToLower() + " defined";
            Set(manager, "m_No" + part + "DefinedText", none.gameObject);
            Set(manager, "m_Create" + part + "ErrorText", Add("Create" + part + "Error", room).AddComponent<TMP_Text>());
        }
        foreach (string name in new[] { "FirstName", "LastName", "Handle", "InitialHost", "AvatarResource", "AvatarPrefabName" })
        {
            Set(manager, "m_" + name + "InputField", Add(name, room).AddComponent<TMP_InputField>());
        }
        GameObject guid = Add("Guid", room);
        guid.SetActive(false);
        Set(manager, "m_GuidAlwaysInvisible", guid.AddComponent<TMP_Text>());
        foreach (string method in new[] { "OnButtonEnterWorld", "OnCreateNewUser", "OnSelectAvatar", "OnCreateNewAvatar", "OnButtonExit" })
        {
            // Each button is named after a manager method, and a click sends that message to the
            // manager's object; the foreach variable is new on each pass, so each lambda keeps its
            // own method name.
            Add(method, room).AddComponent<Button>().onClick.AddListener(() => manager.gameObject.SendMessage(method, null));
        }
    }
}
