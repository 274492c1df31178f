/*
 * Runs the built scene as a console loop. Main starts it, reads one line at a time, splits it on
 * spaces and hands the words to Run. Run turns each command into a button click, a slider value, a
 * position, a number of fixed 0.02 s frames, a reflected method call or a dump of every object. An
 * exception from a command is printed and the loop goes on. The loop ends at end of input, on
 * quit, or once a script has called Application.Quit, and then OnDestroy runs on every script.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the massage scene in the console, doing the engine's part. It reads one
/// command a line and passes clicks, drags and inspector calls to the scene's objects.
/// </summary>
public static class Program
{
    private const float FrameTime = 0.02f;

    public static void Main()
    {
        Scene scene = MassageScene.Build();
        scene.Start();
        Console.WriteLine("Commands: click BUTTON | slide SLIDER VALUE | move OBJECT X Y Z | wait SECONDS | call OBJECT METHOD [ARGS...] | show | quit");
        string line;
        // quitRequested is checked before reading, so a click that quits ends the loop without
        // waiting for another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Run(scene, words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        scene.Destroy();
    }

    private static void Run(Scene scene, string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                Button button = Get<Button>(scene, words[1]);
                // A hidden button throws instead of firing, since a player could not reach it on
                // screen.
                if (!button.gameObject.activeSelf)
                {
                    throw new ArgumentException($"{words[1]} is hidden");
                }
                button.onClick.Invoke();
                break;
            case "slide":
                // Setting value goes through the slider's clamp and fires onValueChanged only if
                // the clamped value changed, so "slide SmileSlider 5" lands on 1.
                Get<Slider>(scene, words[1]).value = Number(words[2]);
                break;
            case "move":
                scene.Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "wait":
                // Seconds become whole frames, rounded up: wait 0.05 gives 2.5, less 0.001 is
                // 2.499, so 3 frames. The 0.001 stops a quotient that float rounding puts just
                // above a whole number, as 2 / 0.02 may be, from costing an extra frame. A script
                // that quits stops the frames early.
                for (int frames = (int)Math.Ceiling(Number(words[1]) / FrameTime - 0.001f); frames > 0 && !Application.quitRequested; frames--)
                {
                    scene.Frame(FrameTime);
                }
                break;
            case "call":
                Call(scene, words);
                break;
            case "show":
                Show(scene);
                break;
            default:
                throw new ArgumentException($"unknown command {words[0]}");
        }
    }

    /// <summary>Calls a public method (or reads a property) of a script, as an inspector event does.</summary>
    private static void Call(Scene scene, string[] words)
    {
        string[] args = words.Skip(3).ToArray();
        MonoBehaviour script = Get<MonoBehaviour>(scene, words[1]);
        // The first public method, in reflection's order, whose name or property getter matches
        // and whose parameter count equals the argument count is taken.
        MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m =>
            (m.Name == words[2] || m.Name == "get_" + words[2]) && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException($"{words[1]} has no method {words[2]} with {args.Length} arguments");
        object[] values = method.GetParameters().Select((p, i) => Convert(scene, args[i], p.ParameterType)).ToArray();
        // DoNotWrapExceptions lets the script's own exception reach the catch in Main, so its
        // message is printed rather than that of a TargetInvocationException.
        object result = method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, values, null);
        if (method.ReturnType != typeof(void))
        {
            // Floats print through Text with at most three decimals, other results with their own
            // ToString, and a void method prints nothing.
            Console.WriteLine(result is float f ? Text(f) : result);
        }
    }

    /// <summary>
    /// Only float, int, bool and string are parsed. Any other parameter type is taken as a
    /// component of the object with that name, so "call Expression SetTargetAnimator FaceB" passes
    /// FaceB's Animator.
    /// </summary>
    private static object Convert(Scene scene, string word, Type type)
    {
        if (type == typeof(float)) return Number(word);
        if (type == typeof(int)) return int.Parse(word, CultureInfo.InvariantCulture);
        if (type == typeof(bool)) return bool.Parse(word);
        if (type == typeof(string)) return word;
        // A component is named by its object, as it is dragged into an inspector field.
        return typeof(GameObject).GetMethod(nameof(GameObject.GetComponent)).MakeGenericMethod(type).Invoke(scene.Find(word), null)
            ?? throw new ArgumentException($"{word} has no {type.Name}");
    }

    private static void Show(Scene scene)
    {
        foreach (GameObject o in scene.gameObjects)
        {
            // One line per object in scene order, with extra parts for each image, slider, audio
            // or animator component it carries.
            string line = $"{o.name}: {(o.activeSelf ? "active" : "hidden")}, position {o.transform.position}, rotation {o.transform.rotation}";
            if (o.GetComponent<Image>() is Image image)
                line += $"; image {image.sprite?.name ?? "none"} {image.color}";
            if (o.GetComponent<Slider>() is Slider slider)
                line += $"; slider {Text(slider.value)}";
            if (o.GetComponent<AudioSource>() is AudioSource audio)
                line += $"; audio {audio.clip?.name ?? "none"} volume {Text(audio.volume)}{(audio.mute ? " muted" : "")}{(audio.isPlaying ? " playing" : " stopped")}";
            if (o.GetComponent<Animator>() is Animator animator)
                line += $"; triggers [{string.Join(", ", animator.firedTriggers)}]";
            Console.WriteLine(line);
        }
        Console.WriteLine($"Screen: {Screen.width} x {Screen.height}, full screen {Screen.fullScreen}");
    }

    /// <summary>
    /// Invariant culture, so decimals use a point whatever the machine's locale; 0.35f prints as
    /// 0.35 and 0.8f as 0.8.
    /// </summary>
    private static string Text(float value) => value.ToString("0.###", CultureInfo.InvariantCulture);

    /// <summary>
    /// A word that is not a number throws FormatException, which Main prints.
    /// </summary>
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Scene.Find throws for an unknown name and a missing component throws here, so every command
    /// reports which name was wrong.
    /// </summary>
    private static T Get<T>(Scene scene, string name) where T : Component =>
        scene.Find(name).GetComponent<T>() ?? throw new ArgumentException($"{name} has no {typeof(T).Name}");
}
