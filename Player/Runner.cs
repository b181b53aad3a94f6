// The Player's commands: frames, input, IMGUI presses and fills, uGUI clicks, level loads, the screen
// and where things are. Tests drive the same Runner.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Runner
{
    /// <summary>
    /// Receives every report this class makes: unknown commands, missing components, and the output
    /// of screen and where.
    /// </summary>
    readonly TextWriter output;
    /// <summary>
    /// Set by quit, or after frames once Host.QuitRequested is raised; Main stops reading input
    /// when it turns true.
    /// </summary>
    public bool Done;

    public Runner(TextWriter output) { this.output = output; }

    /// <summary>Registers the levels and loads the first one.</summary>
    public void Start(string level)
    {
        // The steps run in this order, so that the level loads after registration.
        // PhotonNetwork.Disconnect drops the room, the player's custom properties and the view
        // counter, so the first networked object is again given view id 1001.
        Host.Reset();
        PhotonNetwork.Disconnect();
        Levels.Register();
        Host.LoadLevelNow(level);
    }

    public void Execute(string line)
    {
        // Anything after '#' is a comment, so "frames 10 # wait" runs as "frames 10". It follows
        // that no argument can contain '#'.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line.Length == 0) return;
        // The command is the first word and rest is the trimmed remainder. A line with no space
        // has an empty rest.
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (cmd)
        {
            // int.Parse throws on a count that isn't a number. The quit flag is checked only after
            // all the frames have run.
            case "frames": Host.Frames(int.Parse(rest)); if (Host.QuitRequested) Done = true; break;
            case "hold": Input.Hold(Key(rest)); break;
            case "release": Input.Release(Key(rest)); break;
            case "axis": { var p = Split(rest); Input.SetAxis(p[0], Float(p[1])); break; }
            // rest is split on single spaces, so the x and y values must be separated by exactly
            // one space.
            case "mouse": { var p = rest.Split(' '); Input.mousePosition = new Vector3(Float(p[0]), Float(p[1]), 0); break; }
            case "press": GUIHost.Press(rest); break;
            case "fill": { var p = Split(rest); GUIHost.Fill(p[0], p[1]); break; }
            // A button that isn't interactable is skipped without any output. A missing button has
            // already been reported by Find.
            case "click": { var b = Find<Button>(rest); if (b != null && b.interactable) b.onClick.Invoke(); break; }
            case "type": { var p = Split(rest); var f = Find<InputField>(p[0]); if (f != null) f.text = p[1]; break; }
            case "slide": { var p = Split(rest); var s = Find<Slider>(p[0]); if (s != null) s.value = Float(p[1]); break; }
            case "load": Application.LoadLevel(rest); break;
            case "screen": Screen(); break;
            case "where": Where(rest); break;
            case "quit": Host.Quit(); Done = true; break;
            default: output.WriteLine("unknown command: " + cmd); break;
        }
    }

    /// <summary>
    /// Key names are matched ignoring case, so "space" gives KeyCode.Space. Enum.Parse throws on a
    /// name that isn't a KeyCode.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
    /// <summary>
    /// Invariant culture, so "0.5" parses the same in every locale.
    /// </summary>
    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    // "NAME VALUE" where NAME may be quoted when it holds spaces.
    static string[] Split(string s)
    {
        if (s.StartsWith("\""))
        {
            // With a quoted name, "\"Player Name\" 3" gives ["Player Name", "3"].
            int end = s.IndexOf('"', 1);
            return new[] { s.Substring(1, end - 1), s.Substring(end + 1).Trim() };
        }
        int sp = s.IndexOf(' ');
        // A name with no value gives ["NAME", ""].
        return sp < 0 ? new[] { s, "" } : new[] { s.Substring(0, sp), s.Substring(sp + 1) };
    }

    T Find<T>(string path) where T : Component
    {
        // The path may be a hierarchy path such as "Canvas/Play". GameObject.Find only sees active
        // objects.
        var go = GameObject.Find(path);
        var c = go != null ? go.GetComponent<T>() : null;
        // The caller gets null after this report and skips its action.
        if (c == null) output.WriteLine("no " + typeof(T).Name + " at " + path);
        return c;
    }

    /// <summary>What the last frame shows: IMGUI texts and buttons, active uGUI texts and buttons, health bars, TextMesh and GUIText texts, GUITexture images.</summary>
    public void Screen()
    {
        foreach (var l in GUIHost.LastFrame) output.WriteLine(l);
        // Text inside a Button is skipped here because buttons are listed below with their labels.
        // A colour is shown only when the text isn't white.
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<Button>() == null)
                output.WriteLine(t.name + ": " + t.text + (t.color.r >= 1 && t.color.g >= 1 && t.color.b >= 1 ? "" : " (" + t.color + ")"));
        // Rows of images (level pips and the like): how many are lit, an image of alpha 0 being unlit.
        foreach (var row in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // Any transform counts as a row. Only its active children that have an Image and no
            // Button are counted.
            int all = 0, lit = 0;
            foreach (Transform c in row)
            {
                var image = c.GetComponent<Image>();
                if (image == null || c.GetComponent<Button>() != null || !c.gameObject.activeInHierarchy) continue;
                all++;
                if (image.color.a > 0) lit++;
            }
            // Rows need at least two images, so a lone image isn't reported. For example, three of
            // five visible pips give "Levels: 3/5 lit".
            if (all > 1) output.WriteLine(PathOf(row) + ": " + lit + "/" + all + " lit");
        }
        // Cars' floating health bars while shown: the green part's height, 1 for full health.
        foreach (var bar in UnityEngine.Object.FindObjectsOfType<Healthbar>())
        {
            // The bar is only reported while the green part's renderer is on. The nickname is read
            // from the Car above the bar.
            var green = bar.transform.Find("HealthGreen");
            if (green != null && green.GetComponent<Renderer>().enabled)
                output.WriteLine(bar.GetComponentInParent<Car>().nickname + " health bar: " + green.localScale.y.ToString("0.##", CultureInfo.InvariantCulture));
        }
        foreach (var l in UnityEngine.Object.FindObjectsOfType<Light>()) if (l.enabled) output.WriteLine("light: " + PathOf(l.transform));
        foreach (var s in UnityEngine.Object.FindObjectsOfType<Slider>()) output.WriteLine(s.name + ": " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // The label joins the non-empty texts under the button, as in "[Start Game] (disabled)
            // Canvas/Menu/Start".
            var label = string.Join(" ", b.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0));
            output.WriteLine("[" + label + "]" + (b.interactable ? "" : " (disabled)") + " " + PathOf(b.transform));
        }
        foreach (var m in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            var r = m.GetComponent<Renderer>();
            // A TextMesh with no Renderer is listed whenever it has text.
            if ((r == null || r.enabled) && !string.IsNullOrEmpty(m.text)) output.WriteLine(m.name + ": " + m.text);
        }
        foreach (var t in UnityEngine.Object.FindObjectsOfType<GUIText>()) if (t.enabled && t.text.Length > 0) output.WriteLine(t.name + ": " + t.text);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<GUITexture>())
            if (t.enabled && t.texture != null) output.WriteLine(string.Format(CultureInfo.InvariantCulture, "image: {0} (alpha {1:0.##})", PathOf(t.transform), t.color.a));
    }

    /// <summary>
    /// Builds the path from the root down, such as "Canvas/Panel/Play", by recursing through the
    /// parents.
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>Position, rotation and speed of the GameObject with that name (or tag), and "hidden" when its renderer is off.</summary>
    public void Where(string name)
    {
        // The name is tried first, then a tag with that text.
        var go = GameObject.Find(name) ?? GameObject.FindGameObjectWithTag(name);
        if (go == null) { output.WriteLine(name + ": not found"); return; }
        var t = go.transform;
        var rb = go.GetComponent<Rigidbody>();
        var r = go.GetComponent<Renderer>();
        // The speed is the Rigidbody's velocity magnitude to one decimal place, or 0.0 when there
        // is no Rigidbody.
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: position {1} rotation {2} speed {3:0.0}{4}",
            go.name, t.position, t.eulerAngles, rb != null ? rb.velocity.magnitude : 0f, r != null && !r.enabled ? " hidden" : ""));
    }
}
