// The start: plays the Unity player's part. Loads the scenes, runs the frames, turns typed commands into
// touches, keys and button taps, and prints the screen. Commands, one a line:
//   press METHOD [ARG]   tap a button: calls that public method on UIManager or ADManager
//   drag DX              touch, slide DX world units sideways and let go
//   key escape           the back key
//   pause, resume        the app goes to the background and comes back
//   wait S               let S seconds pass
//   show                 print the screen, the effects, the sea and the sounds heard since the last show
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Launch();
        UnityHost.Run(1f);
        string line;
        while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var output = Command(line.Trim());
            if (output != "") Console.WriteLine(output);
        }
    }

    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null: return "";
            case "press" when words.Length > 1: return Press(words[1], words.Skip(2).FirstOrDefault());
            case "drag" when words.Length > 1 && float.TryParse(words[1], out var dx): Drag(dx); return "";
            case "key" when words.Length > 1 && words[1] == "escape":
                UnityHost.PressKey(KeyCode.Escape);
                UnityHost.Frame();
                return "";
            case "pause": UnityHost.Pause(true); return "";
            case "resume": UnityHost.Pause(false); return "";
            case "wait" when words.Length > 1 && float.TryParse(words[1], out var seconds): UnityHost.Run(seconds); return "";
            case "show": return Show();
            default: return "unknown command: " + line;
        }
    }

    static string Press(string method, string arg)
    {
        foreach (var target in new MonoBehaviour[] { UIManager.Instance, ADManager.Instance })
        {
            var m = target.GetType().GetMethod(method);
            var parameters = m?.GetParameters();
            if (m == null || parameters.Length != (arg == null ? 0 : 1)) continue;
            try { m.Invoke(target, arg == null ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType) }); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException) { return "not an argument of " + method + ": " + arg; }
            return "";
        }
        return "no button calls " + method;
    }

    // Touches the middle of the screen, slides dx world units over ten frames and lets go.
    static void Drag(float dx)
    {
        float pixels = dx * Screen.height / (2 * StageManager.Instance.playerController.mainCam.orthographicSize);
        for (int i = 0; i <= 10; i++)
        {
            UnityHost.Touch(true, new Vector3(Screen.width / 2f + pixels * i / 10, Screen.height / 2f, 0));
            UnityHost.Frame();
        }
        UnityHost.Touch(false, Input.mousePosition);
        UnityHost.Frame();
    }

    public static string Show()
    {
        var s = new StringBuilder();
        var canvas = UnityHost.Objects.First(o => o.name == "Canvas").transform;
        ShowUI(canvas, s, "");
        var paddle = StageManager.Instance.playerController.transform;
        s.AppendLine($"score {UIManager.Instance.ScoreText.text}  paddle x {paddle.position.x:F2} width {paddle.GetComponent<BoxCollider2D>().size.x * paddle.localScale.x:F2}");
        var balls = UnityHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Ball>()).Where(b => b != null).ToList();
        foreach (var row in balls.Where(b => b.myBallState == BallState.ATTACHING).GroupBy(b => Math.Round(b.targetYOffset, 1)).OrderByDescending(r => r.Key))
        {
            var first = row.Min(b => b.myTransform.position.x);
            s.AppendLine($"row {row.Key,5:F1} " + new string(' ', (int)Math.Round((first + 5.6f) / 0.4f)) + string.Join(" ", row.OrderBy(b => b.myTransform.position.x).Select(b => Letter(b.myBallType))));
        }
        foreach (var state in new[] { BallState.FLYING, BallState.DROPING })
            if (balls.Any(b => b.myBallState == state))
                s.AppendLine((state == BallState.FLYING ? "flying" : "falling") + " " + string.Join(" ", balls.Where(b => b.myBallState == state).Select(b => Letter(b.myBallType) + "" + (Vector2)b.myTransform.position)));
        var effects = UnityHost.Objects.Where(o => o.activeInHierarchy && effectNames.ContainsKey(o.name)).Select(o => effectNames[o.name] + (Vector2)o.transform.position).ToList();
        if (effects.Count > 0) s.AppendLine("effects: " + string.Join(" ", effects));
        var sea = UnityHost.Objects.First(o => o.name == "Sea").GetComponent<SeaObjectManager>();
        s.AppendLine($"sea front x {sea.transformsFront.transform.position.x:F2} back x {sea.transformsBack.transform.position.x:F2}");
        // the clips heard since the last show, and the ticking while it plays unmuted
        var sources = UnityHost.Objects.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null).ToList();
        var sounds = sources.SelectMany(a => a.played).Select(c => c.name).Distinct().ToList();
        sources.ForEach(a => a.played.Clear());
        if (SoundManager.Instance.tictokSource.isPlaying && !SoundManager.Instance.tictokSource.mute) sounds.Add("ticking");
        if (sounds.Count > 0) s.AppendLine("sounds: " + string.Join(" ", sounds));
        return s.ToString().TrimEnd();
    }

    static readonly Dictionary<string, string> effectNames = new() { ["PlayerMissile"] = "missile", ["HitParticle"] = "hit", ["CutLine"] = "beam" };

    // A character per ball type: R rainbow, 1..7 colours, G grow, C cutter, S shoot.
    public static char Letter(BallType type) => "R1234567GCS"[(int)type];

    static string ColorName(Color c) => c == Color.yellow ? "yellow" : c == Color.red ? "red" : $"RGBA({c.r:F2}, {c.g:F2}, {c.b:F2}, {c.a:F2})";

    static void ShowUI(Transform t, StringBuilder s, string indent)
    {
        foreach (var child in Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy))
        {
            var graphic = child.GetComponent<Graphic>();
            if (graphic != null && (!graphic.enabled || graphic.color.a == 0)) continue;
            var text = child.GetComponent<Text>();
            var image = child.GetComponent<Image>();
            s.AppendLine(indent + child.name + (text != null ? $" \"{text.text}\"" + (text.color != Color.white ? " " + ColorName(text.color) : "") : "") + (image?.sprite != null ? $" [{image.sprite.name}]" : ""));
            ShowUI(child, s, indent + "  ");
        }
    }
}
