using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's input as commands, one a line: tap, tap NAME, drag PIXELS, wait SECONDS, show, pause, resume, quit.
/// </summary>
public static class Commands
{
    /// <summary>Loads the preferences from that file and starts SceneMain, running its first frame.</summary>
    public static void Start(string prefsFile)
    {
        PlayerLoop.Reset();
        PlayerPrefs.LoadFile(prefsFile);
        PlayerLoop.sceneBuilder = Scenes.Build;
        PlayerLoop.LoadScene("SceneMain");
        PlayerLoop.RunFrame();
    }

    /// <summary>Carries out one command line; false once the game has quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "tap":
                if (words.Length == 1)
                {
                    TapGround();
                }
                else if (!Tap(words[1]))
                {
                    output.WriteLine("{0} is not on screen", words[1]);
                }
                break;
            case "drag":
                Drag(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "wait":
                PlayerLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(output);
                break;
            case "pause":
                PlayerLoop.Pause(true);
                break;
            case "resume":
                PlayerLoop.Pause(false);
                break;
            case "quit":
                PlayerLoop.Quit();
                return false;
            default:
                output.WriteLine("unknown command: {0} (tap [NAME], drag PIXELS, wait SECONDS, show, pause, resume, quit)", words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Presses at the centre of the active object of that name ("NAME" or "PARENT/NAME") through the
    /// camera that shows it; false, pressing nothing, when none is on screen.
    /// </summary>
    public static bool Tap(string name)
    {
        foreach (GameObject gameObject in PlayerLoop.SceneObjects())
        {
            if (!gameObject.activeInHierarchy || !Named(gameObject, name))
            {
                continue;
            }
            foreach (Camera camera in Cameras())
            {
                Vector3 screen = camera.WorldToScreenPoint(gameObject.transform.position);
                if (screen.z > 0f && screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height)
                {
                    Press(screen);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>Presses at a point of the screen where no camera's ray meets a collider (the ground).</summary>
    public static void TapGround()
    {
        if (GroundPoint() is Vector3 screen)
        {
            Press(screen);
        }
    }

    /// <summary>Presses on the ground, moves the pointer that many pixels up the screen (down when negative) over six frames, and lets go.</summary>
    public static void Drag(float pixels)
    {
        if (GroundPoint() is Vector3 start)
        {
            Input.Press(start);
            for (int frame = 0; frame <= 6; frame++)
            {
                Input.Hold(start + Vector3.up * pixels * frame / 6f);
                PlayerLoop.RunFrame();
            }
            Input.Release();
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>A point of the screen where no camera's ray meets a collider, or null when there is none.</summary>
    static Vector3? GroundPoint()
    {
        for (int row = 0; row < 20; row++)
        {
            for (int column = 0; column < 10; column++)
            {
                // From the middle of the screen outward.
                float x = (0.5f + ((column + 1) / 2) * (column % 2 == 0 ? 0.1f : -0.1f)) * Screen.width;
                float y = (0.4f + ((row + 1) / 2) * (row % 2 == 0 ? 0.05f : -0.05f)) * Screen.height;
                Vector3 screen = new Vector3(x, y, 0f);
                if (Cameras().All(camera => !Physics.Raycast(camera.ScreenPointToRay(screen), out RaycastHit hit)))
                {
                    return screen;
                }
            }
        }
        return null;
    }

    /// <summary>Presses at that screen point and runs the frame; when the press loads another scene, runs its first frame too.</summary>
    static void Press(Vector3 screen)
    {
        Input.Press(screen);
        if (PlayerLoop.RunFrame())
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>
    /// The loaded scene's name, the text of every active TextMesh and the value of every active bar,
    /// each beside its object's name, and in the kitchen the food icons in the bubble from left to right.
    /// </summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("scene: {0}", PlayerLoop.sceneName);
        List<GameObject> objects = PlayerLoop.SceneObjects().Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject gameObject in objects)
        {
            TextMesh textMesh = gameObject.GetComponent<TextMesh>();
            if (textMesh != null)
            {
                output.WriteLine("{0}: {1}", gameObject.name, textMesh.text.Replace("\n", "\\n"));
            }
            FillBar bar = gameObject.GetComponent<FillBar>();
            if (bar != null)
            {
                output.WriteLine("{0}: {1}", gameObject.name, (bar.fill.localScale.x + 0f).ToString("0.000", CultureInfo.InvariantCulture));
            }
        }
        KitchenManager kitchen = UnityEngine.Object.FindObjectOfType<KitchenManager>();
        if (kitchen != null)
        {
            IEnumerable<Transform> icons = objects.Select(o => o.transform)
                .Where(t => (t.parent == kitchen.textBubblePivotA || t.parent == kitchen.textBubblePivotB) && !t.name.StartsWith(kitchen.foodIconBackPrefab.name))
                .OrderBy(t => t.position.x);
            output.WriteLine("bubble: {0}", string.Join(" ", icons.Select(t => t.name.Replace("(Clone)", ""))));
        }
    }

    static bool Named(GameObject gameObject, string name)
    {
        int slash = name.LastIndexOf('/');
        if (slash < 0)
        {
            return gameObject.name == name;
        }
        Transform parent = gameObject.transform.parent;
        return gameObject.name == name.Substring(slash + 1) && parent != null && Named(parent.gameObject, name.Substring(0, slash));
    }

    static IEnumerable<Camera> Cameras()
    {
        return PlayerLoop.SceneObjects().Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.isActiveAndEnabled);
    }
}
