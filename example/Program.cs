/*
 * Registers both scene builders, starts scene 0 and plays one 1/60 s frame before the first
 * printout. Each later input line becomes a key press, a click, a menu call or a wait, and is
 * followed by one more frame and a printout. A rejected line prints the usage and plays no frame.
 */
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The example host: loads the menu and plays the scenes from typed input, a command a line, and
// prints what the screen shows after each.
Scenes.Register();
Host.Begin(0);
Host.Step(Scenes.Frame);
Show();

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    try
    {
        switch (words.FirstOrDefault())
        {
            case "a": Host.Press(KeyCode.A); break;
            case "d": Host.Press(KeyCode.D); break;
            case "esc": Host.Press(KeyCode.Escape); break;
            case "click": Host.Click(new Vector2(Number(1), Number(2))); break;
            case "start": Object.FindObjectOfType<MainMenu>().StartGame(); break;
            case "leaderboard": Object.FindObjectOfType<MainMenu>().Leaderboard(); break;
            case "restart": Object.FindObjectOfType<DeadMenu>().RestartGame(); break;
            case "exit": Object.FindObjectOfType<DeadMenu>().ExitMenu(); break;
            // One frame short, because the step after the switch plays the last frame: "wait 1"
            // calls Wait(59/60), which plays 59 frames, and that step makes 60.
            case "wait": Scenes.Wait(Number(1) - Scenes.Frame); break;
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
    {
        // An empty line falls to default, a missing argument indexes past the words, and a menu
        // call made in the other scene finds null. All three end here.
        Console.WriteLine("usage: a | d | esc | click X Y | start | leaderboard | restart | exit | wait S");
        continue;
    }
    Host.Step(Scenes.Frame);
    Show();
}

static void Show()
{
    var objects = Host.Objects.ToList();
    Console.WriteLine($"== scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
    foreach (var o in objects)
    {
        // Legacy Text counts only while its alpha is above zero, so the GameStage text, built with
        // alpha 0, stays out of the printout.
        string text = o.GetComponent<TMP_Text>()?.text ?? (o.GetComponent<Text>() is Text t && t.color.a > 0 ? t.text : null);
        if (!string.IsNullOrEmpty(text)) Console.WriteLine($"text {o.name}: {text}");
        // The value prints with at most one decimal.
        if (o.GetComponent<Slider>() is Slider slider) Console.WriteLine($"slider {o.name}: {slider.value:0.#}");
    }
    var frog = GameObject.FindGameObjectWithTag("Player");
    if (frog != null) Console.WriteLine($"frog: {frog.transform.position}");
    Console.WriteLine("objects: " + string.Join(", ", objects.Select(o => $"{o.name} {(Vector2)o.transform.position}")));
    Console.WriteLine("sounds: " + string.Join(", ", AudioManager._instance._sounds.Where(s => Host.Playing(s.source)).Select(s => s.name)));
}
