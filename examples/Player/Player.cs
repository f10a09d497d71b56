// examples/Player: the host that stands in for the Unity player. Unity's scenes are not written: it builds what
// each scene would hold, plays its frames and reads the user's commands from standard input. It holds no project logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    public static void Main(string[] args)
    {
        Start(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Do(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>Loads the scene named first.</summary>
    public static void Start(params string[] args)
    {
        Engine.Reset();
        SceneManager.scenes["AnimateMe"] = AnimateMe;
        SceneManager.LoadScene(args[0]);
    }

    /// <summary>One line of input: wait seconds, or dump what a viewer would see.</summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                float end = Time.time + float.Parse(rest, CultureInfo.InvariantCulture);
                while (Time.time < end)
                {
                    Engine.PlayFrame();
                }
                break;
            case "dump":
                foreach (IGrouping<string, GameObject> scene in Engine.Objects.Where(o => o.transform.parent == null).GroupBy(o => o.scene.name))
                {
                    Console.WriteLine("scene " + scene.Key);
                    foreach (GameObject root in scene)
                    {
                        Dump(root, "  ");
                    }
                }
                break;
        }
    }

    private static void Dump(GameObject gameObject, string indent)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        Console.WriteLine(indent + gameObject.name + (gameObject.activeSelf ? "" : " (inactive)") + (renderer == null ? "" : " " + renderer.material));
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Dump(gameObject.transform.GetChild(i).gameObject, indent + "  ");
        }
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    private static void AnimateMe()
    {
        ControlAnimateLights lights = new GameObject("Lights").AddComponent<ControlAnimateLights>();
        lights.controls = new List<ButtonLamp>();
        foreach (ButtonLamp.eColor color in Enum.GetValues<ButtonLamp.eColor>())
        {
            ButtonLamp button = new GameObject(color + " Button").AddComponent<ButtonLamp>();
            button.lightColor = color;
            button.lamp = Add<Renderer>("lamp", button.transform).transform;
            lights.controls.Add(button);
        }
        foreach (bool on in new[] { true, false })
        {
            Monitor monitor = new GameObject(on ? "Monitor On" : "Monitor Off").AddComponent<Monitor>();
            monitor.on = on;
            monitor.screenImage = on ? 5 : 0;
            monitor.screen = Add<Renderer>("screen", monitor.transform).transform;
        }
    }
}
