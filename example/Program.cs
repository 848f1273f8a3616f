// The host: starts the main menu, then plays each line of standard input as one step.
//   N name name=value ...   N frames of 1/60 s holding those buttons and keys, with those axes
//   joystick NAME           plugs in a joystick of that name; a bare `joystick` leaves none
//   click NAME              clicks the active button of that name
//   show                    prints the view
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Both scenes are registered before the first load, because Engine.LoadScene calls the builder
    /// stored for index 0. Input is then read until it ends or a script calls Application.Quit,
    /// which sets Engine.Quitting.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Run(string line)
    {
        // Splitting with RemoveEmptyEntries lets words be separated by several spaces, and it
        // turns a blank line into a step that does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // For joystick, the trimmed line after its first nine characters is kept as one name. So
        // "joystick Pad 2" plugs in a single joystick named "Pad 2".
        if (words[0] == "show") Show();
        else if (words[0] == "joystick") Input.SetJoysticks(words.Length > 1 ? new[] { line.Trim().Substring(9) } : new string[0]);
        else if (words[0] == "click") Click(words[1]);
        else if (int.TryParse(words[0], out int frames))
        {
            // Words with '=' become axes. They are parsed with the invariant culture, so
            // "Horizontal=-0.5" reads as -0.5 on any locale. Naming the same axis twice makes
            // ToDictionary throw.
            var axes = words.Skip(1).Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture));
            // The remaining words are held names. A key such as W is held by its KeyCode name,
            // since Input.GetKey looks up key.ToString().
            var held = words.Skip(1).Where(w => !w.Contains('=')).ToList();
            // The same names are held for every frame of the step. With "3 Jump", GetButtonDown
            // sees Jump only in the first frame, unless the step before also held it. The loop
            // stops early once a frame quits.
            for (int i = 0; i < frames && !Engine.Quitting; i++)
            {
                Input.Hold(held, axes);
                Engine.Frame();
            }
        }
        else Console.WriteLine($"unknown step: {line}");
    }

    /// <summary>
    /// Walks depth first, each parent before its children. An inactive object yields nothing and
    /// hides its whole subtree.
    /// </summary>
    static IEnumerable<GameObject> Active(GameObject go)
    {
        if (!go.activeInHierarchy) yield break;
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Active(go.transform.GetChild(i).gameObject)) yield return child;
    }

    public static IEnumerable<GameObject> Objects() => SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Active);

    static void Click(string name)
    {
        // Takes the first active object of that name that has a Button, in walk order, and skips
        // same-named objects without one. Buttons on an inactive panel cannot be clicked.
        Button button = Objects().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) Console.WriteLine($"no button {name}");
        else button.onClick.Invoke();
    }

    /// <summary>The renderer's stand-in: a line for each active object and what it shows.</summary>
    public static void Show()
    {
        Console.WriteLine($"frame {Time.frameCount}, scene {SceneManager.GetActiveScene().buildIndex}");
        foreach (GameObject go in Objects())
        {
            var shows = new List<string>();
            if (go.transform.localScale.x < 0) shows.Add("flipped");
            // The rotation stub holds degrees in z, so only a turned object gets an angle, e.g.
            // angle=45.
            if (go.transform.rotation.z != 0) shows.Add($"angle={go.transform.rotation.z:0.#}");
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) shows.Add($"sprite={sprite.sprite?.name} {sprite.color}");
            if (go.GetComponent<Image>() is Image image) shows.Add($"image {image.color}");
            if (go.GetComponent<Text>() is Text text) shows.Add($"text=\"{text.text}\"");
            if (go.GetComponent<TextMeshPro>() is TextMeshPro tmp) shows.Add($"text=\"{tmp.text}\"");
            if (go.GetComponent<CinemachineVirtualCamera>() is CinemachineVirtualCamera cam) shows.Add($"follow={cam.Follow?.name} size={cam.m_Lens.OrthographicSize}");
            // A rope is shown by its first and last point. positionCount, not the array length,
            // picks the last one, and a rope with no points is left out.
            if (go.GetComponent<LineRenderer>() is LineRenderer line && line.positionCount > 0) shows.Add($"rope {line.positionCount} points {line.positions[0]} to {line.positions[line.positionCount - 1]}");
            if (go.GetComponent<Animator>() is Animator anim && anim.lastTrigger != null) shows.Add($"anim={anim.lastTrigger}");
            // A sound is listed while its source reports playing and has a clip. The stub source
            // keeps playing until Stop.
            if (go.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying && audio.clip != null) shows.Add($"plays {audio.clip.name} pitch={audio.pitch:0.00}");
            // TrimEnd drops the trailing space when an object shows nothing.
            Console.WriteLine($"  {go.name} {go.transform.position} {string.Join(" ", shows)}".TrimEnd());
        }
    }
}
