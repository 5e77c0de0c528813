using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the game in scene 0 and plays it from typed commands, one a line:
/// hold KEYS N, wait N, click NAME, gizmos; # starts a comment.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            // Everything after # is dropped, so a line holding only a comment or spaces is
            // skipped.
            string command = line.Split('#')[0].Trim();
            // At most three words are split off. A click name may hold spaces, as in Main Menu, so
            // Click takes everything after "click " from the command instead.
            string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "hold")
                Hold(words[1], int.Parse(words[2]));
            else if (words[0] == "wait")
                Hold("", int.Parse(words[1]));
            else if (words[0] == "click")
                Click(command.Substring(6));
            else if (words[0] == "gizmos")
                Engine.DrawGizmos().ForEach(Console.WriteLine);
            // Unknown commands do nothing, but a status line is still printed for them.
            Console.WriteLine(Status());
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    /// <summary>
    /// Holds the keys (KeyCode names, comma-separated) for the given number of frames.
    /// </summary>
    public static void Hold(string keys, int frames)
    {
        Input.held.Clear();
        foreach (var key in keys.Split(',', StringSplitOptions.RemoveEmptyEntries))
            Input.held.Add(Enum.Parse<KeyCode>(key));
        // Stops early once the game has quit; Main then ends the run.
        for (var i = 0; i < frames && !Application.quitting; i++)
            Engine.Step();
        Input.held.Clear();
    }

    public static void Click(string name)
    {
        // First throws if no active button has that name. Where panels share a name, such as
        // Restart, the first active one found wins.
        UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();
        Engine.Step();
    }

    public static string Status()
    {
        string buttons = string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name));
        string status = $"frame {Engine.frame} scene {Engine.scene} buttons [{buttons}]";
        // The menu scene has no player or guards, so only the fade state is shown.
        if (Engine.scene == 0)
            return status + $" fade {Scenes.menu.plane.activeSelf} {Scenes.menu.animator.lastTrigger}";
        Player p = Scenes.player;
        UIControl ui = Scenes.ui;
        int hpLit = new[] { ui.hpPoint1, ui.hpPoint2, ui.hpPoint3, ui.hpPoint4, ui.hpPoint5, ui.hpPoint6 }.Count(t => t.activeSelf);
        int lit = new[] { ui.timerPoint1, ui.timerPoint2, ui.timerPoint3, ui.timerPoint4, ui.timerPoint5, ui.timerPoint6 }.Count(t => t.activeSelf);
        string bools = string.Join(",", p.animator.parameters.Where(a => p.animator.GetBool(a.name)).Select(a => a.name));
        status += $" | player {p.transform.position} hp {p.hp} ({hpLit} shown) potions {ui.potionText.text} {(p.isMonster ? "monster" : "human")}"
            + $" morph {p.timeToMorph:F2} timer {lit} anim [{bools}] {p.animator.lastTrigger}";
        foreach (var guard in Scenes.guards)
        {
            var enemy = guard.GetComponent<Enemy>();
            // A guard whose Enemy was destroyed shows as dead, while its Animator still reports.
            status += $" | {guard.name} {guard.transform.position} "
                + (enemy ? $"hp {enemy.hp} {(enemy.spriteRenderer.flipX ? "left" : "right")}" : "dead") + " " + guard.GetComponent<Animator>().lastTrigger;
        }
        status += $" | slash {(bool)GameObject.Find("Slash(Clone)")} bullets {UnityEngine.Object.FindObjectsOfType<Bullet>().Length} camera {Scenes.cameraMovement.transform.position}";
        if (ui.textBox.activeSelf)
            status += $" | text \"{Scenes.text.text}\"";
        var game = Scenes.director;
        bool tainted = GameObject.Find("RunHolder").GetComponent<RunHolder>().taintedRun;
        return status + $" | paused {game.isPaused} cinematic {game.isInCinematic} finished {game.finished} tainted {tainted}";
    }
}
