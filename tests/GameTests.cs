/*
 * Tests drive the game through text commands passed to Game.Run, checking what the commands print
 * and the scene objects, stored PlayerPrefs and ad state they leave behind. Each test gets a new
 * temporary persistentDataPath and online ads from the constructor, then opens a scene by build
 * index: 0 is home, 1 is level select and 2 is the flight. Play temporarily swaps the process-wide
 * Console.Out to capture printed text. Parallelization is switched off for the assembly because
 * that swap, PlayerPrefs and the ad flags are shared static state.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from a fresh persistentDataPath and a newly opened scene, through the example's own
// scenes and commands.
public class GameTests
{
    public GameTests()
    {
        // A new empty directory per test means stored prefs start blank, and PlayerPrefs.txt,
        // which one test reads, is written into it.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // Reset here because one test switches the ads offline partway through.
        MobileAds.Offline = false;
    }

    // Runs a player's commands and returns what they printed.
    static string Play(params string[] commands)
    {
        // Everything printed while the commands run goes into this writer, and the previous
        // Console.Out is put back afterwards.
        var screen = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(screen);
        foreach (string command in commands)
            Game.Run(command);
        Console.SetOut(console);
        return screen.ToString();
    }

    /// <summary>
    /// A name counts as shown when Game.OnScreen finds an object for it.
    /// </summary>
    static bool Shown(string name) => Game.OnScreen(name) != null;
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Reads a UI Text if the object has one, and otherwise falls back to its TextMesh.
    /// </summary>
    static string TextOf(string name)
    {
        GameObject o = Game.OnScreen(name);
        return o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>().text;
    }

    [Fact]
    public void RewardedVideoAddsItsRewardToTheStoredGems()
    {
        new GameObject("ads").AddComponent<AdMgmt>();
        Engine.Frame();

        AdMgmt.Am.ShowRewardedAd();
        // Prefs start empty, so one rewarded video takes the stored gems from 0 to 10.
        Assert.Equal(10, PlayerPrefs.GetInt("Dimond"));

        PlayerPrefs.SetInt("Dimond", 40);
        AdMgmt.Am.ShowRewardedAd();
        Assert.Equal(50, PlayerPrefs.GetInt("Dimond"));

        // With no network the next video's failed load is retried, but not without pause.
        MobileAds.Offline = true;
        AdMgmt.Am.ShowRewardedAd();
        // Splitting on the message gives one more piece than it has matches, so the count of
        // exactly 1 means one failed load in 20 seconds.
        Assert.Equal(1, Play("wait 20").Split("failed to load").Length - 1);
        MobileAds.Offline = false;
        Play("wait 20");
        AdMgmt.Am.ShowRewardedAd();
        Assert.Equal(70, PlayerPrefs.GetInt("Dimond"));
    }

    [Fact]
    public void TapStartsTheFlightAndEachTapFlaps()
    {
        Game.Open(2);
        Play("tap Bird");
        Assert.False(Shown("TapImage"));
        Play("wait 2");
        // After a 2 second wait the distance text must read 2, within 0.05.
        Assert.Equal(2, float.Parse(TextOf("disText")), 0.05);

        Play("tap Bird");
        Assert.Equal("Flap", Game.OnScreen("Bird").GetComponent<Animator>().trigger);
        // Both taps count, the starting tap and the flap.
        Assert.Equal(2, GCScript.gcs.As.played.Count(c => c.name == "flap"));
    }

    [Fact]
    public void APipeScoresAndOnlyAScoreAboveTheHighScoreIsARecord()
    {
        PlayerPrefs.SetInt("HighScore", 1);
        Game.Open(2);
        Play("tap Bird", "pass Pipe1");
        Assert.Equal("Score : 1", TextOf("scoretxt"));
        Assert.Equal("High Score : 1", TextOf("HighScoreTxt"));
        Assert.False(Shown("newRecTxt"));

        Play("pass Pipe1");
        // From a stored best of 1, the second pipe gives 2, which must be both shown and written
        // to the prefs file.
        Assert.Equal("HighScore : 2", TextOf("HighScoreTxt"));
        Assert.Contains("HighScore=2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
        Assert.True(Shown("newRecTxt"));
        Play("wait 0.5");
        Assert.False(Shown("newRecTxt"));
    }

    [Fact]
    public void AGemCountsOnceWhileItFades()
    {
        PlayerPrefs.SetInt("Dimond", 3);
        Game.Open(2);
        // Gem1 is passed twice, but the total only goes from 3 to 4.
        Play("tap Bird", "pass Gem1", "pass Gem1");
        Assert.Equal("4", TextOf("dimText"));
        Assert.Equal(4, PlayerPrefs.GetInt("Dimond"));
    }

    [Fact]
    public void AHitEndsTheRunSoNothingCountsAndTheGameOverScreenShows()
    {
        Game.Open(2);
        Play("tap Bird", "hit", "hit", "pass Pipe1", "pass Gem1", "tap Bird");
        // After the hit, the second hit, the pipe, the gem and the tap add no sound beyond the
        // game over sound.
        Assert.Equal(new[] { "flap", "gameover" }, GCScript.gcs.As.played.Select(c => c.name));
        Assert.Equal("Score : 0", TextOf("scoretxt"));
        Assert.Equal("0", TextOf("dimText"));
        Assert.False(Shown("Btn"));

        Play("wait 2");
        Assert.True(Shown("Bg"));
        float alpha = Game.OnScreen("TryAgain").GetComponent<Text>().color.a;
        Play("wait 0.25");
        // The try again text's alpha changes between reads 0.25 seconds apart.
        Assert.NotEqual(alpha, Game.OnScreen("TryAgain").GetComponent<Text>().color.a);
        Assert.Equal(640, Game.OnScreen("Screenshot").GetComponent<RawImage>().texture.height);
    }

    [Fact]
    public void AfterGameOverShareSendsTheScreenshotAndBtnOrEscapeOpensLevelSelect()
    {
        Game.Open(2);
        Play("tap Bird", "hit", "wait 2");
        // Sharing prints the stream as a file URI to Screenshot.png in persistentDataPath.
        Assert.Contains("STREAM = file://" + Application.persistentDataPath + "/Screenshot.png", Play("click Share"));
        Assert.Contains("ad: interstitial", Play("click Btn"));
        Assert.Equal(1, Scene);

        Game.Open(2);
        Play("tap Bird", "hit", "wait 2");
        // Escape goes back to level select without trying an ad, unlike the button.
        Assert.DoesNotContain("ad:", Play("key Escape"));
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void ArrowsWalkTheLevelsAndEachPressTriesAnInterstitial()
    {
        Game.Open(1);
        Assert.False(Shown("LeftArrow"));
        // Nine presses of the right arrow go from BG0 to BG9, and each press tries one
        // interstitial while only one banner is showing.
        string shown = Play(Enumerable.Repeat("tap RightArrow", 9).ToArray());
        Assert.Equal(9, shown.Split("ad: interstitial").Length - 1);
        Assert.Single(BannerView.Showing);
        Assert.Equal("Candy Land", TextOf("LvlName"));
        // The selected level's background is moved to x = 0.
        Assert.Equal(0, Game.OnScreen("BG9").transform.position.x, 0.01);
        Assert.False(Shown("RightArrow"));

        Play("tap LeftArrow");
        Assert.Equal("Sea", TextOf("LvlName"));
    }

    [Fact]
    public void ALevelButtonPlaysItAndALockedOneOpensItsPopup()
    {
        Game.Open(1);
        Play("tap RightArrow", "tap BG1");
        Assert.Equal(1, Scene);
        Assert.True(Shown("UnlockBlank"));

        Game.Open(1);
        Play("tap BG0");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void ALevelIsBoughtWithExactlyItsCostAndStaysOpen()
    {
        // Maps the Yes, No and Cancel buttons to whether each one is shown, in that order.
        static bool[] Buttons() => new[] { "Yes", "No", "Cancel" }.Select(Shown).ToArray();
        // One gem short of BG1's cost of 50, so only Cancel is offered.
        PlayerPrefs.SetInt("Dimond", 49);
        Game.Open(1);
        Play("tap RightArrow", "tap BG1");
        Assert.Equal("You Need : 1 Gems !", TextOf("uLockCostTxt"));
        Assert.Equal(new[] { false, false, true }, Buttons());

        Play("tap Cancel");
        PlayerPrefs.SetInt("Dimond", 50);
        Play("tap BG1");
        Assert.Equal("Unlock Cost : 50", TextOf("uLockCostTxt"));
        Assert.Equal(new[] { true, true, false }, Buttons());
        Play("tap Yes");
        // 50 gems minus the cost of 50 leaves 0, and BG1 is stored as 1 to mark the level as
        // bought.
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Dimond"), PlayerPrefs.GetInt("BG1")));
        Assert.Equal("0", TextOf("AvlD"));
        Assert.False(Shown("Lock"));

        Game.Open(1);
        Play("tap RightArrow");
        Assert.False(Shown("Lock"));
    }

    [Fact]
    public void LockScriptRemovesTheLocksOfTheLevelsStoredAsBoughtAndNoOthers()
    {
        PlayerPrefs.SetInt("BG2", 1);
        PlayerPrefs.SetInt("BG5", 0);
        PlayerPrefs.SetInt("BG9", 1);
        Game.Open(1);
        // Each lock's parent name ends in its level digit, and subtracting '0' turns that digit
        // into the level index. BG2 and BG9 are stored as 1 and lose their locks, BG5 is stored as
        // 0 and keeps its lock, and BG0 has no lock.
        Assert.Equal(new[] { 1, 3, 4, 5, 6, 7, 8 },
            Object.FindObjectsOfType<Transform>().Where(t => t.name == "Lock").Select(t => t.parent.name[^1] - '0'));
    }

    [Fact]
    public void TheRewardedVideoButtonPaysGems()
    {
        PlayerPrefs.SetInt("Dimond", 5);
        Game.Open(1);
        Play("click RewardBtn");
        Assert.Equal(15, PlayerPrefs.GetInt("Dimond"));
    }

    [Fact]
    public void EscapeOrTheBackButtonLeavesLevelSelectForHome()
    {
        Game.Open(1);
        Play("key Escape");
        Assert.Equal(0, Scene);

        Game.Open(1);
        Play("click BackBtn");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void TheItemsPanelOpensAndClosesAndEscapeChangesOnePanelAPress()
    {
        Game.Open(0);
        Play("tap IAPButton");
        Assert.True(Shown("IapItems"));
        Play("tap CloseIAPPanel");
        Assert.False(Shown("IapItems"));

        Play("key Escape");
        Assert.True(Shown("Blank"));
        Play("key Escape");
        Assert.False(Shown("Blank"));
        Play("tap IAPButton", "key Escape");
        Assert.False(Shown("IapItems") || Shown("Blank"));
    }

    [Fact]
    public void TheGameIsHeardOnlyWithSoundStatStored()
    {
        Game.Open(2);
        Assert.Equal(0, AudioListener.volume);

        PlayerPrefs.SetInt("SoundStat", 1);
        Game.Open(2);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void ChosenLevelPicksTheBirdBackgroundAndGround()
    {
        // Hides the class's Shown and returns the sprite names of the bird and of every object
        // that has a loopnbg.
        static string[] Shown() => Object.FindObjectsOfType<SpriteRenderer>()
            .Where(r => r.name == "Bird" || r.GetComponent<loopnbg>() != null).Select(r => r.sprite.name).ToArray();
        PlayerPrefs.SetInt("BG3", 1);
        Game.Open(1);
        Play("tap RightArrow", "tap RightArrow", "tap RightArrow", "tap BG3");
        // Level 3 uses bird3 with background2 and ground1 for both scrolling copies.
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
        // Before the first tap the four scrollers stay at 0, 0, 20 and 20 even after waiting.
        Assert.Equal(new[] { 0f, 0f, 20f, 20f }, Xs());

        Play("tap Bird");
        float[] flying = Xs();
        Play("wait 10");
        // Ten seconds of flight moves every scroller 15 units to the left.
        Assert.All(Xs().Zip(flying), x => Assert.Equal(x.Second - 15, x.First, 0.01));
        Play("wait 4");
        float[] looped = Xs();
        // After 4 more seconds the first copy has wrapped to x > 18 and is still 20 units ahead of
        // its partner.
        Assert.True(looped[0] > 18 && looped[0] - looped[2] is > 19.99f and < 20.01f);

        Play("hit");
        float[] dead = Xs();
        Play("wait 2");
        // After the hit, the scrollers stay where they stopped.
        Assert.Equal(dead, Xs());
    }
}
