/*
 * Drives the game from text commands read on standard input. Each line names a command that feeds
 * input to a Rewired player, the Input system or the UI. The host is then advanced, and a text
 * snapshot of the scene is printed. An AudioSource.Started handler collects the names of non-music
 * clips into a shared list, and Print drains that list after each command. Music is reported only
 * when the playing clip changes. A line that fails to parse prints "? " followed by the line and
 * skips the snapshot. "quit" or the end of input ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DigitalRubyShared;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The index of a name in this array is the action id passed to SetAction. For example, "jump"
    /// is 2 and "charge" is 5.
    /// </summary>
    private static readonly string[] actions =
        { "horizontal", "vertical", "jump", "block", "pause", "charge", "aimup", "aimdown", "submit", "anyhorizontal" };

    private static readonly List<string> sounds = new List<string>();
    /// <summary>
    /// Starts as "stopped", so no music line is printed until a clip begins playing.
    /// </summary>
    private static string music = "stopped";

    public static void Main()
    {
        AudioSource.Started += (source, clip) =>
        {
            // Sounds on MusicPlayer objects are excluded, and a clip started several times between
            // snapshots is listed only once.
            if (source.GetComponent<MusicPlayer>() == null && !sounds.Contains(clip.name))
            {
                sounds.Add(clip.name);
            }
        };
        Boot.Start();
        Print();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Execute(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line);
                continue;
            }
            Print();
        }
    }

    private static void Execute(string[] words)
    {
        // Every command advances the host with Boot.Frame as the first argument, except "wait",
        // which replaces it with its parsed number.
        var seconds = Boot.Frame;
        switch (words[0])
        {
            case "press":
                Player(words).SetAction(Action(words[2]), 1f);
                break;
            case "release":
                Player(words).SetAction(Action(words[2]), 0f);
                break;
            // "axis Horizontal 0.5" has three words and sets a named Input axis. "axis 0
            // horizontal -1" has four words and sets action 0 of player 0 to -1.
            case "axis" when words.Length == 3:
                Input.SetAxis(words[1], Number(words[2]));
                break;
            case "axis":
                Player(words).SetAction(Action(words[2]), Number(words[3]));
                break;
            case "key":
                // Any third word other than exactly "down" counts as up.
                var down = words[2] == "down";
                // The key name is parsed case-insensitively as a KeyCode. A name that is not a
                // KeyCode is treated as a button name instead.
                if (Enum.TryParse(words[1], true, out KeyCode key))
                {
                    Input.SetKey(key, down);
                }
                else
                {
                    Input.SetButton(words[1], down);
                }
                break;
            case "connect":
                Player(words).Connect(ControllerType.Joystick);
                break;
            case "disconnect":
                Player(words).Disconnect(ControllerType.Joystick);
                break;
            case "select":
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
                if (button == null)
                {
                    throw new ArgumentException(words[1]);
                }
                button.Select();
                break;
            case "click":
                var selected = EventSystem.current?.currentSelectedGameObject?.GetComponent<Button>();
                // The click is ignored unless the selected object has a Button that is active,
                // enabled and interactable; the host still runs either way.
                if (selected != null && selected.isActiveAndEnabled && selected.interactable)
                {
                    selected.onClick.Invoke();
                }
                break;
            case "move":
                var target = EventSystem.current?.currentSelectedGameObject;
                var data = new AxisEventData(EventSystem.current)
                {
                    moveDir = (MoveDirection)Enum.Parse(typeof(MoveDirection), words[1], true)
                };
                // With nothing selected, the empty handler array makes the move do nothing.
                foreach (var handler in target?.GetComponents<IMoveHandler>() ?? new IMoveHandler[0])
                {
                    handler.OnMove(data);
                }
                break;
            case "dpad":
                // The id is parsed only when at least one PlayerLogic exists. If none matches, the
                // ArgumentException below is thrown.
                var pad = UnityEngine.Object.FindObjectsOfType<PlayerLogic>().FirstOrDefault(p => p.RewiredPlayerId == int.Parse(words[1]))?.DPadScript;
                if (pad == null)
                {
                    throw new ArgumentException(words[1]);
                }
                pad.DPadItemPanned(pad, (FingersDPadItem)Enum.Parse(typeof(FingersDPadItem), words[2], true), new PanGestureRecognizer());
                break;
            case "wait":
                seconds = Number(words[1]);
                break;
            case "put":
                // Matches either the GameObject name or the component's type name and takes the
                // first hit. z is then forced to 0.
                var thing = UnityEngine.Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.name == words[1] || c.GetType().Name == words[1]);
                if (thing == null)
                {
                    throw new ArgumentException(words[1]);
                }
                thing.transform.position = new Vector3(Number(words[2]), Number(words[3]), 0f);
                break;
            default:
                throw new ArgumentException(words[0]);
        }
        Host.Run(seconds, Boot.Frame);
    }

    private static Player Player(string[] words) => ReInput.players.GetPlayer(int.Parse(words[1]));

    private static int Action(string name)
    {
        // The lookup ignores case, so "Jump" and "JUMP" both give 2. An unknown name throws
        // ArgumentException, which Main reports.
        var id = Array.IndexOf(actions, name.ToLowerInvariant());
        return id >= 0 ? id : throw new ArgumentException(name);
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Print()
    {
        var menu = UnityEngine.Object.FindObjectOfType<UI_Mainmenu>();
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + (menu != null ? " / " + menu.CurrentMenuType : "") + "]");
        var selected = EventSystem.current?.currentSelectedGameObject;
        if (selected != null)
        {
            Console.WriteLine("  selected: " + selected.name);
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
        {
            Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " "));
        }
        // Visible images are grouped by parent, so each line lists a parent and the sprite names
        // of its children.
        foreach (var images in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null).GroupBy(i => i.transform.parent))
        {
            Console.WriteLine("  " + images.Key.name + ": " + string.Join(" ", images.Select(i => i.sprite.name)));
        }
        foreach (var body in UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c is PlayerLogic || c is Controls || c is Baseball || c is Bullet))
        {
            var player = body as PlayerLogic;
            // Player ids are shown one-based, so id 0 prints as P1.
            Console.WriteLine("  " + body.name + ": " + body.transform.position + (player != null ? " P" + (player.RewiredPlayerId + 1) + " " + player.ReskinAnimation.SpriteSheetName + " " + player.state : ""));
        }
        foreach (var sound in sounds)
        {
            Console.WriteLine("  sound: " + sound);
        }
        // Clearing here limits each snapshot to the sounds started since the previous one.
        sounds.Clear();
        var musicPlayer = UnityEngine.Object.FindObjectOfType<MusicPlayer>();
        var playing = musicPlayer != null && musicPlayer.IsPlaying() ? musicPlayer.m_source.clip.name : "stopped";
        if (playing != music)
        {
            Console.WriteLine("  music: " + playing);
            music = playing;
        }
    }
}
