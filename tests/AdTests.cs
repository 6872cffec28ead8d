using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AdTests
{
    public AdTests() => Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;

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
}
