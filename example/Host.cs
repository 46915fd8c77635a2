// The host: the engine's part of the game that Unity's player does — it builds each scene (Scenes.cs),
// runs the frames and turns a player's commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1f / 30;

    /// <summary>
    /// Starts the game as the player does: the kept managers, then the splash scene.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.Boot(Scenes.BuildPersistent);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Splash");
        Frames(1);
    }

    public static void Run(TextReader input)
    {
        Start();
        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !line.StartsWith("#"))
            {
                Console.WriteLine("> " + line.Trim());
                Execute(line);
            }
        }
        Quit();
    }

    public static void Execute(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click":
                Click(w[1], w.Length > 2 ? int.Parse(w[2]) : 1);
                break;
            case "tap":
                Tap(new Vector2(F(1), F(2)));
                break;
            case "drag":
                Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 10);
                break;
            case "swipe":
                Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 0);
                break;
            case "pinch":
                Pinch(new Vector2(F(1), F(2)), F(3), F(4));
                break;
            case "key":
                Input.PressKey(KeyCode.Escape);
                Frames(1);
                break;
            case "wait":
                Wait(F(1));
                break;
            case "pause":
                Engine.SendToAll("OnApplicationFocus", false);
                Engine.SendToAll("OnApplicationPause", true);
                break;
            case "resume":
                Engine.SendToAll("OnApplicationPause", false);
                Engine.SendToAll("OnApplicationFocus", true);
                break;
            case "look":
                Console.Write(Look());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    public static void Quit() => Engine.SendToAll("OnApplicationQuit");

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    public static void Wait(float seconds) => Frames(Math.Max(1, Mathf.RoundToInt(seconds / FrameTime)));

    /// <summary>
    /// The active buttons and toggles of that name, in hierarchy order.
    /// </summary>
    public static Selectable[] Find(string name) => Live().SelectMany(g => g.GetComponents<Selectable>())
        .Where(s => s.name == name && s.isActiveAndEnabled).ToArray();

    /// <summary>
    /// What a tap on the centre of that button or toggle does: nothing while it can't take the tap,
    /// lies off the screen or outside its scroll view, or something drawn over it catches the tap.
    /// </summary>
    public static bool Click(string name, int nth = 1)
    {
        Selectable target = Find(name).Skip(nth - 1).FirstOrDefault();
        Vector2 center = target == null ? Vector2.zero : Center(target.transform as RectTransform);
        Graphic top = target == null ? null : Hit(center);
        bool covered = top != null && !top.transform.IsChildOf(target.transform) && Order(top) > Order(target);
        bool onScreen = new Rect(0, 0, Screen.width, Screen.height).Contains(center);
        if (target == null || !Reachable(target) || covered || !onScreen || !RaycastsPass(target, center)
            || MonoSingleton<BlockRayCastMgr>.Instance.IsBlocking)
        {
            Console.WriteLine("nothing to click: " + name);
            Frames(1);
            return false;
        }
        Press(target);
        Frames(1);
        return true;
    }

    private static void Press(Selectable target)
    {
        if (target is Button button)
        {
            button.onClick.Invoke();
        }
        else if (target is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
    }

    private static bool Reachable(Selectable s) => s.interactable && s.GetComponentsInParent<CanvasGroup>().All(g => g.blocksRaycasts && g.interactable);

    public static void Tap(Vector2 p)
    {
        PointerDown(p);
        Frames(1);
        PointerUp(p, true);
        Frames(1);
    }

    /// <summary>
    /// Press, hold for holdFrames, move in ten steps and release; with no hold it is a quick swipe.
    /// </summary>
    public static void Drag(Vector2 from, Vector2 to, int holdFrames)
    {
        PointerDown(from);
        Frames(1 + holdFrames);
        ScrollRect scroll = pressed?.GetComponentInParent<ScrollRect>();
        for (int i = 1; i <= 5; i++)
        {
            Input.SetPointer(from + (to - from) * (i / 5f), true);
            scroll?.OnDrag((to - from) / 5);
            Frames(1);
        }
        PointerUp(to, false);
        Frames(1);
    }

    public static void Pinch(Vector2 center, float from, float to)
    {
        Vector2 Offset(float distance) => new Vector2(distance / 2, 0);
        PointerDown(center - Offset(from));
        Input.SetTouches(Touches(center, Offset(from), Vector2.zero));
        Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            float d = Mathf.Lerp(from, to, i / 10f);
            float step = (to - from) / 10 / 2;
            Input.SetTouches(Touches(center, Offset(d), new Vector2(step, 0)));
            Input.SetPointer(center - Offset(d), true);
            Frames(1);
        }
        Input.SetTouches();
        PointerUp(center - Offset(to), false);
        Frames(1);
    }

    private static Touch[] Touches(Vector2 center, Vector2 offset, Vector2 delta) => new[]
    {
        new Touch { fingerId = 0, position = center - offset, deltaPosition = -delta, phase = TouchPhase.Moved },
        new Touch { fingerId = 1, position = center + offset, deltaPosition = delta, phase = TouchPhase.Moved }
    };

    private static Graphic pressed;

    private static void PointerDown(Vector2 p)
    {
        Input.SetPointer(p, true);
        pressed = Hit(p);
        pressed?.GetComponentInParent<PointerTrigger>()?.OnPress?.Invoke(true);
    }

    /// <summary>
    /// The pressed object hears the release; a button under both the press and the release is clicked.
    /// </summary>
    private static void PointerUp(Vector2 p, bool click)
    {
        Input.SetPointer(p, false);
        pressed?.GetComponentInParent<PointerTrigger>()?.OnPress?.Invoke(false);
        Selectable target = pressed?.GetComponentInParent<Selectable>();
        if (click && target != null && Hit(p)?.GetComponentInParent<Selectable>() == target && Reachable(target))
        {
            Press(target);
        }
        pressed = null;
    }

    /// <summary>
    /// The topmost graphic that takes raycasts under a screen point: higher canvases first, then later
    /// in the hierarchy.
    /// </summary>
    public static Graphic Hit(Vector2 p) => Live().SelectMany(g => g.GetComponents<Graphic>())
        .Where(g => g.raycastTarget && g.isActiveAndEnabled && ScreenRect(g.rectTransform).Contains(p) && RaycastsPass(g, p))
        .OrderBy(Order).LastOrDefault();

    /// <summary>
    /// A canvas group may stop raycasts, and a scroll view clips what lies outside it.
    /// </summary>
    private static bool RaycastsPass(Component c, Vector2 p) => c.GetComponentsInParent<CanvasGroup>().All(g => g.blocksRaycasts)
        && c.GetComponentsInParent<ScrollRect>().All(s => ScreenRect(s.transform as RectTransform).Contains(p));

    private static readonly Dictionary<GameObject, int> drawOrder = new Dictionary<GameObject, int>();

    private static long Order(Component c)
    {
        Canvas canvas = c.GetComponentInParent<Canvas>();
        return (canvas == null ? 0 : canvas.sortingOrder) * 100000L + drawOrder.GetValueOrDefault(c.gameObject);
    }

    private static IEnumerable<GameObject> Live()
    {
        drawOrder.Clear();
        var list = new List<GameObject>();
        foreach (GameObject root in Engine.Objects().Where(g => g.transform.parent == null && g.activeInHierarchy))
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                drawOrder[t.gameObject] = list.Count;
                list.Add(t.gameObject);
            }
        }
        return list;
    }

    public static Rect ScreenRect(RectTransform rt) => Utilities.GetScreenCoordinates(rt);

    public static Vector2 Center(RectTransform rt) => ScreenRect(rt).center;

    /// <summary>
    /// One line per active object that shows a text, a button, a toggle, a slider or an image.
    /// </summary>
    public static string Look()
    {
        var sb = new System.Text.StringBuilder();
        foreach (GameObject go in Live().Where(g => g.transform is RectTransform && g.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0)))
        {
            var parts = new List<string>();
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text) && text.color.a > 0)
            {
                parts.Add("\"" + text.text.Replace("\n", "/") + "\"");
            }
            if (go.GetComponent<Button>() is Button b)
            {
                parts.Add(Reachable(b) ? "button" : "button (off)");
            }
            if (go.GetComponent<Toggle>() is Toggle t)
            {
                parts.Add(t.isOn ? "on" : "off");
            }
            if (go.GetComponent<Slider>() is Slider s)
            {
                parts.Add("slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (go.GetComponent<Image>() is Image i && i.sprite != null && i.color.a > 0)
            {
                parts.Add("image " + i.sprite.name);
            }
            if (go.GetComponent<RawImage>() is RawImage r && r.texture != null)
            {
                parts.Add("picture " + r.texture.width + "x" + r.texture.height);
            }
            Rect rect = ScreenRect(go.transform as RectTransform);
            if (parts.Count > 0 && rect.xMax > 0 && rect.yMax > 0 && rect.xMin < Screen.width && rect.yMin < Screen.height)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] {5}", go.name, rect.x, rect.y, rect.width, rect.height, string.Join(" ", parts)));
            }
        }
        return sb.ToString();
    }
}

/// <summary>
/// What an EventTrigger does in a Unity scene: tells a script when the pointer presses and releases
/// over this object.
/// </summary>
public class PointerTrigger : MonoBehaviour
{
    public Action<bool> OnPress;
}

public static class Program
{
    public static void Main(string[] args)
    {
        using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Host.Run(input);
    }
}
