using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's player on the console: runs the scene at 60 frames a second and does a command a
/// line from standard input, in place of the keyboard, the mouse and the screen.
/// </summary>
public static class Program
{
    public const float FRAME = 1f / 60f;

    public static void Main() {
        Scene.Build();
        PlayerLoop.Step(FRAME);
        string line;
        while ((line = Console.ReadLine()) != null) {
            try {
                Do(line);
            } catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException) {
                Console.WriteLine("commands: wait S, right S, left S, drag DX, hover N, hover, show");
            }
        }
    }

    public static void Do(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return;
        }
        float n = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : -1f;
        switch (words[0]) {
            case "wait": Wait(n); break;
            case "right": Hold(KeyCode.RightArrow, n); break;
            case "left": Hold(KeyCode.LeftArrow, n); break;
            case "drag": Drag(n); break;
            case "hover": Hover((int)n); break;
            case "show": Show(); break;
            default: throw new FormatException();
        }
    }

    public static void Wait(float seconds) {
        for (int i = 0; i < Math.Round(seconds / FRAME); i++) {
            PlayerLoop.Step(FRAME);
        }
    }

    static void Hold(KeyCode key, float seconds) {
        Input.held.Add(key);
        Wait(seconds);
        Input.held.Remove(key);
    }

    /// <summary>The pointer drags the newest active card by dx pixels over half a second, then lets go.</summary>
    static void Drag(float dx) {
        Component card = PlayerLoop.Live().LastOrDefault(c => c is IDragHandler);
        if (card == null) {
            return;
        }
        PointerEventData e = new PointerEventData { delta = new Vector2(dx / 30f, 0f) };
        ((IBeginDragHandler)card).OnBeginDrag(e);
        for (int i = 0; i < 30; i++) {
            ((IDragHandler)card).OnDrag(e);
            PlayerLoop.Step(FRAME);
        }
        ((IEndDragHandler)card).OnEndDrag(e);
    }

    /// <summary>The pointer rests on voter n, or on nothing when n is negative.</summary>
    static void Hover(int n) {
        PointerEventData e = new PointerEventData();
        GameState.rolledVoter?.GetComponent<IPointerExitHandler>().OnPointerExit(e);
        if (n >= 0) {
            GameState.main.voterParent.GetChild(n).GetComponent<IPointerEnterHandler>().OnPointerEnter(e);
        }
        PlayerLoop.Step(FRAME);
    }

    /// <summary>Each active object with an enabled Text or Image; objects that share a name fold into one line.</summary>
    static void Show() {
        List<(string name, Vector3 at, string what)> shown = new List<(string, Vector3, string)>();
        foreach (Component c in PlayerLoop.Live()) {
            if (c is Text t && t.enabled) {
                shown.Add((c.gameObject.name, c.transform.position, "\"" + t.text + "\""));
            }
            if (c is Image i && i.enabled) {
                string what = i.sprite != null ? i.sprite.name : "#" + GameState.ColorToHex(i.color);
                shown.Add((c.gameObject.name, c.transform.position, what + (i.fillAmount < 1f ? $" fill {i.fillAmount:0.00}" : "")));
            }
        }
        foreach (var same in shown.GroupBy(s => s.name)) {
            string count = same.Count() > 1 ? " x" + same.Count() : "";
            string whats = string.Join(", ", same.GroupBy(s => s.what).Select(w => w.Key + (w.Count() > 1 ? " x" + w.Count() : "")));
            Console.WriteLine($"{same.Key}{count} {same.First().at}: {whats}");
        }
        Console.WriteLine($"music volume {GameState.music.volume:0.00}" + (GameState.music.isPlaying ? "" : ", stopped"));
    }
}
