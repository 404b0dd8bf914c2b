// The host program: does the Unity player's part for the game's scripts, and no more.
// It creates what the first scene held (the UI root with UIManager, UIRoot, UICamera and a blank atlas and font; Main; AudioMng;
// the UIStartUp screen through UIManager.createUI, shown), runs frames at a fixed step, and prints the log to standard output.
// It stops after `--frames N` or when the game calls Application.Quit.
// Host input, one line each on standard input (read when the previous command is done):
//   key <KeyCode>    press a key for the next frame (e.g. `key Escape`)
//   click <path>     deliver OnClick to the active object at that path (as `tree` prints it)
//   touch            one touch at the centre of the screen
//   frames N         run N frames before the next command
//   tree             print what the screen would show: the active objects, their components and each label's text
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public const float FrameStep = 1f / 60f;

    public static int Main(string[] args)
    {
        int maxFrames = -1;
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--frames") maxFrames = int.Parse(args[i + 1]);
        Boot();
        TextReader input = Console.IsInputRedirected ? Console.In : null;
        int wait = 0, frame = 0;
        while (!PlayerLoop.QuitRequested && (maxFrames < 0 || frame < maxFrames))
        {
            while (wait == 0 && input != null)
            {
                string line = input.ReadLine();
                if (line == null) { input = null; break; }
                wait = Command(line.Trim(), Console.Out);
            }
            if (wait > 0) wait--;
            PlayerLoop.RunFrame(FrameStep);
            frame++;
        }
        Console.WriteLine("[Player] stopped after " + frame + " frames" + (PlayerLoop.QuitRequested ? " (Application.Quit)" : ""));
        return 0;
    }

    /// <summary>Creates the first scene's objects, as the scene file held them.</summary>
    public static void Boot()
    {
        GameObject ui = new GameObject("UIManager");
        ui.SetActive(false);
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = ui.transform;
        camera.AddComponent<Camera>();
        UIManager manager = ui.AddComponent<UIManager>();
        manager.m_uiRoot = ui.AddComponent<UIRoot>();
        manager.m_uiCamera = camera.AddComponent<UICamera>();
        manager.m_uiAtlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        manager.m_uiAtlas.transform.parent = ui.transform;
        manager.m_uiFont = new GameObject("Font").AddComponent<UIFont>();
        manager.m_uiFont.transform.parent = ui.transform;
        manager.m_tradeEnable = true;   // the scene's trade switch: the player menu's trade option and the bag's tradability (jobs 22, 52)
        ui.SetActive(true);
        GameObject mainCamera = new GameObject("Main Camera");  // the world camera: the local player follows it, FightMng takes it over
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        new GameObject("AudioMng").AddComponent<AudioMng>();
        new GameObject("Main").AddComponent<Main>();
        IBaseUI<UIStartUp>.simpleShow();
    }

    /// <summary>Runs one host input line; returns the number of frames to run before the next one.</summary>
    public static int Command(string line, TextWriter output)
    {
        string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return 0;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "key": PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); return 1;
            case "touch": PlayerLoop.Touch(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f)); return 1;
            case "frames": return int.Parse(arg);
            case "tree": foreach (GameObject root in PlayerLoop.AllRootObjects()) PrintTree(root.transform, 0, output); return 0;
            case "click":
                GameObject target = GameObject.Find(arg);
                if (target == null) output.WriteLine("[Player] no object at " + arg);
                else target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return 1;
        }
        output.WriteLine("[Player] unknown command: " + line);
        return 0;
    }

    static void PrintTree(Transform t, int depth, TextWriter output)
    {
        if (!t.gameObject.activeSelf) return;
        string components = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
        UILabel label = t.GetComponent<UILabel>();
        output.WriteLine(new string(' ', depth * 2) + t.name + " [" + components + "]" + (label != null ? " \"" + label.text + "\"" : ""));
        for (int i = 0; i < t.childCount; i++) PrintTree(t.GetChild(i), depth + 1, output);
    }
}
