// The device: touches, clicks, contacts and app pauses, one command a line, and the screen as
// text; see the README for the commands.
using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns text commands into input on the running scene; it keeps no state, and a missing object, a
/// missing button or an unknown command is written as a line on Host.Out.
/// </summary>
public static class Device
{
    /// <summary>Runs one command; false once the app quits.</summary>
    public static bool Execute(string line)
    {
        // Runs of spaces count as one separator, so a blank line gives no words, FirstOrDefault
        // yields null and the null case does nothing; a command missing an argument it reads, such
        // as "wait" alone, throws on the words index.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null: break;
            // A touch also clears the current selection, so a button selected by an earlier click
            // stops being selected.
            case "touch": Input.touchCount = 1; EventSystem.current.SetSelectedGameObject(null); break;
            case "release": Input.touchCount = 0; break;
            case "wait": Host.Run(Number(words[1])); break;
            case "click": Click(words.Skip(1).ToList()); break;
            case "hit":
                GameObject a = Find(words[1]), b = Find(words[2]);
                // The speed defaults to 3 when there is no fourth word. Find already reports a
                // missing object, so this message appears only when both objects exist and Contact
                // found no Collider2D on one of them.
                if (a != null && b != null && !Host.Contact(a, b, words.Length > 3 ? Number(words[3]) : 3))
                    Host.Out.WriteLine($"no collider on {words[1]} or {words[2]}");
                break;
            case "move":
                var moved = Find(words[1]);
                // An object with a body is moved through Rigidbody2D.position, which keeps the
                // transform's z. Any other object gets a Vector3 built from two numbers, so its z
                // becomes 0.
                var body = moved?.GetComponent<Rigidbody2D>();
                if (body != null) body.position = new Vector2(Number(words[2]), Number(words[3]));
                else if (moved != null) moved.transform.position = new Vector3(Number(words[2]), Number(words[3]));
                break;
            case "pause": Host.Send("OnApplicationPause", true); break;
            case "resume": Host.Send("OnApplicationPause", false); break;
            case "show": Show(); break;
            // Returning false ends the read loop; every other command returns true.
            case "quit": Host.Send("OnApplicationQuit", null); return false;
            default: Host.Out.WriteLine($"unknown command: {line}"); break;
        }
        return true;
    }

    /// <summary>
    /// InvariantCulture makes "1.5" parse the same whatever the machine's locale; a word that is
    /// not a number throws.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static GameObject Find(string nameOrTag)
    {
        // A match by name is used before any match by tag.
        var found = GameObject.Find(nameOrTag) ?? GameObject.FindWithTag(nameOrTag);
        if (found == null) Host.Out.WriteLine($"no object {nameOrTag}");
        return found;
    }

    /// <summary>The N-th active button whose name, or whose own or child text, is the text.</summary>
    static void Click(System.Collections.Generic.List<string> words)
    {
        int n = 1;
        // A trailing integer counts as the index only when other words precede it. So "click Retry
        // 2" presses the second button reading Retry, while "click 2" looks for a button whose
        // text is 2.
        if (words.Count > 1 && int.TryParse(words[^1], out var index)) { n = index; words.RemoveAt(words.Count - 1); }
        var text = string.Join(" ", words);
        // Disabled buttons are filtered out here, but a non-interactable match still counts toward
        // n and is reported below rather than skipped. The order of Host.ActiveObjects decides
        // which match is the n-th.
        var button = Host.ActiveObjects().Select(g => g.GetComponent<Button>())
            .Where(b => b != null && b.enabled && (b.name == text || b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text)))
            .Skip(n - 1).FirstOrDefault();
        if (button == null) Host.Out.WriteLine($"no button {text}");
        else if (!button.interactable) Host.Out.WriteLine($"button {text} is not interactable");
        else
        {
            // The button is selected before its listeners run, so code they call finds it as the
            // current selection.
            EventSystem.current.SetSelectedGameObject(button.gameObject);
            button.onClick.Invoke();
        }
    }

    static void Show()
    {
        foreach (var go in Host.ActiveObjects())
        {
            int depth = 0;
            // The number of ancestors sets the indent: a grandchild of a root object is printed
            // after four spaces.
            for (var t = go.transform.parent; t != null; t = t.parent) depth++;
            var line = new string(' ', 2 * depth) + go.name;
            // Each component adds its fragment in component order; types not listed add nothing.
            foreach (var c in go.GetComponents<Component>())
                line += c switch
                {
                    TMP_Text t => $" \"{t.text}\"",
                    Slider s => $" slider {s.value:0.##}/{s.maxValue:0.##}",
                    Image i => i.enabled ? $" image {i.sprite?.name ?? "blank"}" : " image off",
                    SpriteRenderer r => r.enabled ? $" sprite {r.sprite?.name ?? "blank"}" : " sprite off",
                    Button b => b.interactable ? " button" : " button (not interactable)",
                    CinemachineVirtualCamera v => $" camera priority {v.Priority} size {v.m_Lens.OrthographicSize:0.##}",
                    Rigidbody2D r => $" at {r.position} angle {r.rotation:0.#}",
                    _ => ""
                };
            Host.Out.WriteLine(line);
        }
        // Sources that don't loop drop out once their clip's length has passed.
        var playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name);
        Host.Out.WriteLine($"sounds playing: {string.Join(", ", playing)}");
        Host.Out.WriteLine($"listener volume: {AudioListener.volume}");
        // Sorting by key keeps the saved line in the same order across runs.
        Host.Out.WriteLine($"saved: {string.Join(", ", PlayerPrefs.All.OrderBy(p => p.Key).Select(p => $"{p.Key}={p.Value}"))}");
    }
}
