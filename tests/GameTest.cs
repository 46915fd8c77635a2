using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the game through example/'s host in its own data folder and plays it with the
/// host's commands. The engine's state is global, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Console.SetOut(output);
    }

    /// <summary>
    /// What the game and the stand-ins printed so far.
    /// </summary>
    protected string Said => output.ToString();

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    /// <summary>
    /// Starts the game as on a later start (no intro), and taps through the title to the main menu.
    /// </summary>
    protected void StartAtMain()
    {
        PlayerPrefs.SetInt("FirstPlay", 1);
        Host.Start();
        Do("wait 4", "click OpenBackground", "wait 1");
        Assert.Equal("Main", Engine.ActiveScene);
    }

    /// <summary>
    /// Sends the game to the background, where the system ends it, and starts it again on the same
    /// data folder.
    /// </summary>
    protected void Restart()
    {
        Do("pause");
        StartAtMain();
    }

    protected static T Find<T>(string name) where T : Component =>
        Engine.Objects().Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).First(c => c != null);

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static string TextOf(string name) => Find<Text>(name).text;

    /// <summary>
    /// The screen point of the centre of cell (x, y) of the picture being played.
    /// </summary>
    protected static string Cell(int x, int y)
    {
        RectTransform content = Find<PlayController>().PictureContent;
        var corners = new Vector3[4];
        content.GetWorldCorners(corners);
        PictureInformation picture = Find<PlayController>().PictureInfo;
        float cellWidth = (corners[2].x - corners[0].x) / picture.Width;
        float cellHeight = (corners[2].y - corners[0].y) / picture.Height;
        return FormattableString.Invariant($"{corners[0].x + (x + 0.5f) * cellWidth} {corners[0].y + (y + 0.5f) * cellHeight}");
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
