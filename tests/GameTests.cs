using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from a fresh persistentDataPath and a newly opened scene, through the example's own
// scenes and commands.
public class GameTests
{
    public GameTests() => Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;

    // Runs a player's commands and returns what they printed.
    static string Play(params string[] commands)
    {
        var screen = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(screen);
        foreach (string command in commands)
            Game.Run(command);
        Console.SetOut(console);
        return screen.ToString();
    }

    [Fact]
    public void RewardedVideoAddsItsRewardToTheStoredGems()
    {
        new GameObject("ads").AddComponent<AdMgmt>();
        Engine.Frame();

        AdMgmt.Am.ShowRewardedAd();
        Assert.Equal(10, PlayerPrefs.GetInt("Dimond"));

        PlayerPrefs.SetInt("Dimond", 40);
        AdMgmt.Am.ShowRewardedAd();
        Assert.Equal(50, PlayerPrefs.GetInt("Dimond"));
    }

    [Fact]
    public void ChosenLevelPicksTheBirdBackgroundAndGround()
    {
        static string[] Shown() => Object.FindObjectsOfType<SpriteRenderer>()
            .Where(r => r.name == "Bird" || r.GetComponent<loopnbg>() != null).Select(r => r.sprite.name).ToArray();
        PlayerPrefs.SetInt("BG3", 1);
        Game.Open(1);
        Play("tap RightArrow", "tap RightArrow", "tap RightArrow", "tap BG3");
        Assert.Equal(new[] { "bird3", "background2", "ground1", "background2", "ground1" }, Shown());

        Game.Open(1);
        Play("tap BG0");
        Assert.Equal(new[] { "bird0", "background0", "ground0", "background0", "ground0" }, Shown());
    }

    [Fact]
    public void BackgroundAndGroundScrollWhileTheBirdFlies()
    {
        static float[] Xs() => Object.FindObjectsOfType<loopnbg>().Select(l => l.transform.position.x).ToArray();
        Game.Open(2);
        Play("wait 2");
        Assert.Equal(new[] { 0f, 0f, 20f, 20f }, Xs());

        Play("tap Bird");
        float[] flying = Xs();
        Play("wait 10");
        Assert.All(Xs().Zip(flying), x => Assert.Equal(x.Second - 15, x.First, 0.01));
        Play("wait 4");
        float[] looped = Xs();
        Assert.True(looped[0] > 18 && looped[0] - looped[2] is > 19.99f and < 20.01f);

        Play("hit");
        float[] dead = Xs();
        Play("wait 2");
        Assert.Equal(dead, Xs());
    }
}
