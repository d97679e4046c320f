/*
 * Exercises the upgrade, offline-earnings, money display, tutorial, leaderboard, purchase,
 * settings and cohort behaviour of the menus through the example's command interface, checking
 * both the printed screen and the game's singletons. Each test seeds earlier progress with Saved,
 * starts the game with Open, drives it with Do commands such as tap, wait and click, and ends by
 * asserting that EngineHost recorded no errors. Restart resets the engine and drops the cached
 * SaveManager before opening again, so progress comes back only from the data folder. SDK outcomes
 * are steered by environment variables and by the test controls of VoodooSauce and Social.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : GameTestBase
{
    /// <summary>
    /// Order matters here: the engine is reset and the SaveManager instance dropped before Open, so
    /// the reopened game has to build a new SaveManager and read what the last session wrote.
    /// </summary>
    static void Restart() { EngineHost.Reset(); NewSession(); Open(); }

    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>
    /// Single throws when no text child has that name or when more than one does, so a renamed or
    /// duplicated label fails the test at this point.
    /// </summary>
    static TMP_Text Text(string name) { return Find<MoneyDisplayer>().GetComponentsInChildren<TMP_Text>().Single(t => t.name == name); }

    [Fact]
    public void UpgradesSpendMoneyAndApplyTheirEffects()
    {
        // The five clicks below spend 7700 down to 100, which is 7600 in all. Saving needsTutorial
        // as false starts the game without the tutorial.
        Saved(("money", 7700.0), ("needsTutorial", false));
        Open();
        Do("wait 1");
        // The tower is picked out by its HP of 8. It starts red and, once Power has risen, must
        // lose that colour.
        var tower = UnityEngine.Object.FindObjectsOfType<DestructibleObject>().Single(d => d.HP == 8);
        Assert.Equal(Color.red, tower.GetComponent<MeshRenderer>().sharedMaterial.color);
        // A click that succeeds prints nothing, so any text here means the row was missing or
        // could not be clicked.
        foreach (var row in new[] { "Power", "Power", "Size", "Marketing", "OfflineEarnings" }) Assert.Equal("", Do("click " + row));

        Assert.Equal(100, PlayerStats.Instance.Money, 3);
        string screen = Screen();
        // Every row now costs more than the 100 left, so all four show as disabled with their
        // raised cost and level.
        foreach (var row in new[] { "[Power] (disabled)\n  Cost: $1.69K\n  Level: 3", "[Size] (disabled)\n  Cost: $1.3K\n  Level: 2",
            "[OfflineEarnings] (disabled)\n  Cost: $1.02K\n  Level: 2", "[Marketing] (disabled)\n  Cost: $4.73K\n  Level: 2" })
            Assert.Contains(row, screen);
        // A disabled row rejects the click with a message and spends nothing.
        Assert.Equal("cannot click Power: not interactable", Do("click Power"));
        Assert.NotEqual(Color.red, tower.GetComponent<MeshRenderer>().sharedMaterial.color);
        // Size level 2 scales both the ball and its shadow projector to 1.2, and the
        // OfflineEarnings upgrade raises the offline gain to 130.
        Assert.Equal(1.2f, Player.Instance.transform.localScale.x, 3);
        Assert.Equal(1.2f, Find<Projector>().orthographicSize, 3);
        Assert.Equal(130, PlayerStats.Instance.GetOfflineGains(), 3);

        Do("tap");
        Do("wait 0.35");
        // The score after 0.35 seconds of rolling is pinned to 110, so any change in how the
        // upgrades scale score shows up here.
        Assert.Equal(110, ScoreManager.Instance.CurrentScore, 3);
        Do("wait 4");
        // By this point the camera's far clip plane has widened to 155.
        Assert.Equal(155, Camera.main.farClipPlane, 2);
        Do("wait 4");
        Assert.True(Player.Instance.Alive && Player.Instance.GetDistanceTraveled() > 165);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void VideoOfferComesAfterTwoDeathsAndGrantsLevelWithoutMoney()
    {
        // This cohort turns the upgrade menu into its video variant. The fixed random seed makes
        // the two runs below go the same way every time.
        Environment.SetEnvironmentVariable("GAME_COHORT", "RewardVideoUpgrade");
        // Offline earnings are saved at level 12, and one granted level must take them to 13.
        Saved(("offlineEarnings", 12), ("needsTutorial", false));
        UnityEngine.Random.InitState(2);
        Open();
        var row = Find<IncrementalMenu>().OfflineEarnings;
        Do("tap");
        Do("wait 10");
        // After the first death the video offer is not shown yet.
        Assert.False(row.RVImg.enabled);
        Do("tap");
        Do("wait 10");
        // After the second death the row shows the video icon in place of its cost and can be
        // clicked.
        Assert.True(row.RVImg.enabled && !row.CostText.enabled && row.Button.interactable);
        Assert.Contains("[OfflineEarnings]\n  Level: 13\n", Screen());

        double money = PlayerStats.Instance.Money;
        // VoodooSauce reports the video as watched because SkipNextVideo was not called. The grant
        // adds one level without touching money, and the row goes back to showing its cost.
        Assert.Equal("", Do("click OfflineEarnings"));
        Assert.Equal(13, PlayerStats.Instance.OfflineEarningsLevel);
        Assert.Equal(money, PlayerStats.Instance.Money);
        Assert.True(!row.RVImg.enabled && row.CostText.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OfflineEarningsAreCappedAndCollected()
    {
        // With GAME_NO_VIDEO set, IsRewardedVideoAvailable returns false, so the Double button is
        // disabled.
        Environment.SetEnvironmentVariable("GAME_NO_VIDEO", "1");
        // lastDate is stored as DateTime.ToBinary text from five hours back. With offlineEarnings
        // at 10, the $3.8K shown is the capped amount.
        Saved(("lastDate", DateTime.Now.AddHours(-5).ToBinary().ToString()), ("offlineEarnings", 10), ("needsTutorial", false));
        Open();
        string screen = Screen();
        Assert.Contains("OfflineGain: $3.8K", screen);
        Assert.Contains("[Double] (disabled)", screen);
        // Collect pays the gain into money once and removes the offline panel.
        Assert.Equal("", Do("click Collect"));
        Assert.Equal(3800, PlayerStats.Instance.Money, 1);
        Assert.DoesNotContain("OfflineGain", Screen());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DoubleOfflineEarningsPayTwiceOnlyAfterAWatchedVideo()
    {
        // Five hours offline at the default offline level shows $500.
        Saved(("lastDate", DateTime.Now.AddHours(-5).ToBinary().ToString()), ("needsTutorial", false));
        Open();
        Assert.Contains("OfflineGain: $500", Screen());
        // The next rewarded video reports not watched, so money stays at 0 and the panel stays
        // open for another try.
        SdkTestControls.SkipNextVideo();
        Assert.Equal("", Do("click Double"));
        Assert.Equal(0, PlayerStats.Instance.Money);
        Assert.Contains("OfflineGain: $500", Screen());
        // The second video counts as watched by default and pays twice the gain, 1000.
        Assert.Equal("", Do("click Double"));
        Assert.Equal(1000, PlayerStats.Instance.Money, 0);
        Assert.DoesNotContain("OfflineGain", Screen());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MoneyDisplayShowsTotalAndFadesTheGain()
    {
        // With the default save the tutorial starts the player on $1K, shown both as the total and
        // as a gain.
        Open();
        var gain = Text("Gain");
        Assert.Equal("$1K", Text("Total").text);
        Assert.Equal("$1K", gain.text);
        // The gain text starts opaque and at a scale other than 1. It is still opaque after one
        // second, and by three seconds it has faded out with its scale back at one.
        Assert.True(gain.color.a > 0.95f);
        Assert.NotEqual(1f, gain.transform.localScale.x);
        Do("wait 1");
        Assert.True(gain.color.a > 0.95f);
        Do("wait 2");
        Assert.True(gain.color.a < 0.01f);
        Assert.Equal(Vector3.one, gain.transform.localScale);
        // Spending on Power changes the total but does not bring the faded gain text back.
        Do("click Power");
        Assert.Equal("$0", Text("Total").text);
        Assert.True(gain.color.a < 0.01f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TutorialTopsUpMoneyUntilTheFirstPowerUpgrade()
    {
        Open();
        Assert.Contains("Hint: Upgrade your power", Screen());
        Assert.Equal(1000, PlayerStats.Instance.Money, 3);
        // The first Power upgrade spends the tutorial money, and the short wait lets the hint go.
        Do("click Power");
        Do("wait 0.2");
        Assert.DoesNotContain("Hint:", Screen());
        // After a restart the hint stays gone and no money is topped up, which shows that
        // finishing the tutorial was saved.
        Restart();
        Assert.DoesNotContain("Hint:", Screen());
        Assert.Equal(0, PlayerStats.Instance.Money);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BestScoreIsReportedAndLeaderboardNeedsSignIn()
    {
        // Reset clears the best scores and creates a new LocalUser. With GAME_SIGNED_OUT unset,
        // Authenticate signs in.
        SocialTestControls.Reset();
        Open();
        Assert.Contains("[Leaderboard]", Screen());
        Do("tap");
        Do("wait 8");
        Assert.True(ScoreManager.Instance.BestScore > 0);
        // ReportScore keeps the highest score per board, so the board holds this run's best score
        // as a whole number.
        Assert.Equal((long)ScoreManager.Instance.BestScore, SocialTestControls.Best("bestscoreleaderboard"));
        Assert.Empty(EngineHost.Errors);

        // While signed out, Authenticate fails and the game hides the Leaderboard button.
        Environment.SetEnvironmentVariable("GAME_SIGNED_OUT", "1");
        SocialTestControls.Reset();
        Restart();
        Assert.Equal("cannot click Leaderboard: hidden", Do("click Leaderboard"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NoAdsFailsUnpaidAndHidesTheButtonOncePaid()
    {
        // Purchases are declined unless ApproveNextPurchase was called, so this click fails and
        // shows a message that the next tap clears.
        Open();
        Assert.Equal("", Do("click NoAds"));
        Assert.Contains("Purchase failed", Screen());
        Do("tap");
        Assert.DoesNotContain("Purchase failed", Screen());

        // Only the next purchase is approved. On success the NoAds button is deactivated.
        SdkTestControls.ApproveNextPurchase();
        Assert.Equal("", Do("click NoAds"));
        Assert.Contains("Thank you!", Screen());
        Assert.Equal("cannot click NoAds: not active", Do("click NoAds"));
        Do("tap");
        Assert.DoesNotContain("Thank you!", Screen());
        // RestorePurchases replays every completed product through OnPurchaseComplete, so the
        // thanks message shows again. IsPremium is true, and only EnablePremium sets that.
        Assert.Equal("", Do("click Restore"));
        Assert.Contains("Thank you!", Screen());
        Assert.True(VoodooSauce.IsPremium());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SettingsToggleGdprVibrationAndPause()
    {
        Open();
        // Whether the settings panel is open is read from its Animator's Clicked flag.
        var panel = Find<SettingsButtons>().GetComponentInChildren<Animator>();
        Do("click Settings");
        Assert.True(panel.GetBool("Clicked"));
        // GAME_GDPR is unset, so IsGdprApplicable returns false and no GDPR row is shown.
        Assert.DoesNotContain("[GDPR]", Screen());
        Do("click Settings");
        Assert.False(panel.GetBool("Clicked"));

        Do("click Vibration");
        Assert.False(MobileHapticManager.Instance.EnableVibrations);
        // The vibration choice is also saved, under the key vibrations.
        Assert.False(Singleton<SaveManager>.Instance.Get("vibrations", true));
        Do("click Vibration");
        Assert.True(MobileHapticManager.Instance.EnableVibrations);

        Do("tap");
        Do("wait 1");
        // Pause sets the time scale to 0 and the ball stops moving. Play brings the scale back to
        // 1 and the ball moves again.
        Assert.Equal("", Do("click Pause"));
        Assert.Equal(0, Time.timeScale);
        float z = Player.Instance.GetDistanceTraveled();
        Do("wait 1");
        Assert.Equal(z, Player.Instance.GetDistanceTraveled());
        Assert.Equal("", Do("click Play"));
        Do("wait 0.5");
        Assert.True(Time.timeScale == 1 && Player.Instance.GetDistanceTraveled() > z + 5);
        Assert.Empty(EngineHost.Errors);

        // Any value other than empty, 0 or false makes IsGdprApplicable true, so after a restart
        // the settings panel offers GDPR.
        Environment.SetEnvironmentVariable("GAME_GDPR", "1");
        Restart();
        Do("click Settings");
        Assert.Contains("[GDPR]", Screen());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ProgressComesBackAfterRestart()
    {
        // power is saved at 4, and the single click below must leave it at 5 after the restart.
        Saved(("power", 4));
        Open();
        Do("click Power");
        Do("click Vibration");
        Do("tap");
        // Twenty seconds is enough for this run to finish level one.
        Do("wait 20");
        Assert.Equal(1, LevelManager.Instance.Level);
        double money = PlayerStats.Instance.Money, best = ProgressBar.Instance.BestDistance;
        Assert.True(money > 0 && best > 275);

        // Vibration is set back by hand as a new process would have it, so the false read after
        // the restart can only come from the save.
        MobileHapticManager.Instance.EnableVibrations = true; // as a new process starts
        Restart();
        Assert.Equal(5, PlayerStats.Instance.PowerLevel);
        Assert.Equal(money, PlayerStats.Instance.Money);
        Assert.Equal(best, ProgressBar.Instance.BestDistance);
        Assert.Equal(1, LevelManager.Instance.Level);
        Assert.False(MobileHapticManager.Instance.EnableVibrations);
        // With LevelManager at level 1, the screen shows Level: 2.
        Assert.Contains("\nLevel: 2\n", Screen());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CohortsChangeWhatTheyName()
    {
        // The empty cohort is the baseline: each check below holds only for the cohort that names
        // that feature.
        foreach (var cohort in new[] { "", "AddAnim", "StrongerGravity", "UpgradeFeedBack", "SignInWorld", "Trail", "ExplosionObject", "RandomLevels", "RewardVideoUpgrade" })
        {
            Environment.SetEnvironmentVariable("GAME_COHORT", cohort);
            // Each cohort gets its own save folder under the test's folder, so progress from one
            // pass does not carry into the next.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(DataPath, cohort));
            Restart();
            // PlayerMovement, which applies StrongerGravity, is switched off in the scene: let it start once.
            var movement = Player.Instance.GetComponent<PlayerMovement>();
            movement.enabled = true;
            Do("wait 0.5");
            // The component is switched back off so the runs below use the scene's own movement
            // setup.
            movement.enabled = false;
            Assert.Equal(cohort == "RewardVideoUpgrade" ? "VideoUpgradeMenu" : "UpgradeMenu", Find<IncrementalMenu>().name);
            Assert.Equal(cohort == "AddAnim", Find<Car>().transform.localPosition.z > 1);
            Assert.Equal(cohort == "AddAnim", Find<Peasent>().GetComponent<Animator>().enabled);
            Assert.Equal(cohort == "StrongerGravity" ? -100 : -9.81f, Physics.gravity.y, 3);
            Assert.Equal(cohort == "ExplosionObject", Find<ExplosiveObject>() != null);
            // Every cohort shows three different sections.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<TerrainLevel>().Select(t => t.name).Distinct().Count());
            Do("click Power");
            Assert.Equal(cohort == "UpgradeFeedBack", Player.Instance.UpgradeEffect[0].isPlaying);
            Do("tap");
            Assert.Equal(cohort == "Trail", Player.Instance.Trail.isPlaying);
            // Eight seconds after the tap the ball has died in every cohort, and death is when the
            // SignInWorld sign appears.
            Do("wait 8");
            Assert.False(Player.Instance.Alive);
            Assert.Equal(cohort == "SignInWorld", Find<Sign>() != null);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
