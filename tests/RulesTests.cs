/*
 * Exercises game rules as xUnit facts on a shared test base: each fact saves values or sets
 * environment variables, then either builds components directly or opens the game and drives it
 * with events, deaths or simulated time, and asserts on the resulting state. Values are always
 * saved before the component or scene that reads them is created. The event singleton and
 * persistent storage are reached the same way in every fact.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTestBase
{
    /// <summary>
    /// SubPing derives from Ping, so raising it checks that a handler registered for Ping is not
    /// reached by a subclass.
    /// </summary>
    class Ping : GameEvent { }
    class SubPing : Ping { }

    /// <summary>
    /// Initializes its loader in Awake and calls the loader's Process delegate on each OnGUI call,
    /// so a fade only advances while this component gets GUI calls.
    /// </summary>
    class Fader : MonoBehaviour
    {
        public Utility.Loader Loader = new Utility.Loader();
        void Awake() { Loader.Initialize(); }
        void OnGUI() { if (Loader.Process != null) Loader.Process(); }
    }

    [Fact]
    public void EventsIgnoreSecondSubscriptionAndUnknownRemovalAndMatchExactType()
    {
        int calls = 0;
        Events.EventDelegate<Ping> handler = e => calls++;
        // The same handler is added twice and removed twice; calls ends at 1 after a Ping and a
        // SubPing, so the duplicate add and the subclass raise both do nothing, and the second
        // removal does not throw.
        Events.Instance.AddListener(handler);
        Events.Instance.AddListener(handler);
        Events.Instance.Raise(new Ping());
        Events.Instance.Raise(new SubPing());
        Assert.Equal(1, calls);
        Events.Instance.RemoveListener(handler);
        Events.Instance.RemoveListener(handler);
        Events.Instance.Raise(new Ping());
        Assert.Equal(1, calls);
    }

    [Fact]
    public void PoolGivesNullWhenExhaustedAndOnlyTakesBackItsOwn()
    {
        // The prefab sits under an inactive parent, so it is not active in the hierarchy while it
        // serves as the template.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var prefab = new GameObject("Effect");
        prefab.transform.SetParent(prefabs.transform);
        var fx = prefab.AddComponent<FX>();
        fx.Particles = prefab.AddComponent<ParticleSystem>();
        var pool = new Pooling<FX>();
        // The pool holds two copies, so the third Use returns null.
        pool.AddToPool(2, fx);
        var first = pool.Use(Vector3.one, Quaternion.identity);
        Assert.NotNull(pool.Use(Vector3.zero, Quaternion.identity));
        Assert.Null(pool.Use(Vector3.zero, Quaternion.identity));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(Vector3.one, first.transform.position);
        Assert.Same(first.gameObject, first.Particles.gameObject);

        // This copy is made outside the pool: ThrowBack still deactivates it but leaves it out of
        // Objects.
        var stranger = UnityEngine.Object.Instantiate(fx);
        pool.ThrowBack(stranger);
        Assert.False(stranger.gameObject.activeSelf);
        Assert.DoesNotContain(stranger, pool.Objects);
        pool.ThrowBack(first);
        Assert.Same(first, pool.Use(Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void PlayerStatsCostsAffordabilityAndBaseFloors()
    {
        // The power cost at level 2 is about 1690. Money is set to exactly that amount so both
        // purchases below can be traced.
        double powerCost = 1000 * Math.Pow(1.3f, 2);
        Saved(("power", 2), ("size", 3), ("marketing", 1), ("offlineEarnings", 4), ("money", powerCost));
        var stats = new GameObject("Stats").AddComponent<PlayerStats>();
        Assert.Equal(powerCost, stats.GetPowerCost(), 6);
        // The size cost at level 3 is about 2197, more than the 1690 held, so BuySizeLevel leaves
        // the level and money unchanged.
        Assert.Equal(1000 * Math.Pow(1.3f, 3), stats.GetSizeCost(), 6);
        // The marketing cost at level 1 is 3500 * 1.35 = 4725.
        Assert.Equal(3500 * (double)1.35f, stats.GetMarketingCost(), 6);
        Assert.Equal(800 * Math.Pow(1.28f, 4), stats.GetOfflineEarningsCost(), 6);
        Assert.Equal(100 * Math.Pow(1.3f, 4), stats.GetOfflineGains(), 6);

        stats.BuySizeLevel();
        Assert.Equal(3, stats.SizeLevel);
        Assert.Equal(powerCost, stats.Money, 6);
        // The power purchase costs all the money held, so money drops to 0 and the level rises to
        // 3, where current power reads 9.
        stats.BuyPowerLevel();
        Assert.Equal(3, stats.PowerLevel);
        Assert.Equal(0, stats.Money, 6);
        Assert.Equal(9, stats.GetCurrentPower());

        // With negative saved levels, both current power and current size stay at
        // BASE_PLAYER_POWER.
        Saved(("power", -4), ("size", -2));
        var fresh = new GameObject("Stats").AddComponent<PlayerStats>();
        Assert.Equal(PlayerStats.BASE_PLAYER_POWER, fresh.GetCurrentPower());
        Assert.Equal(PlayerStats.BASE_PLAYER_POWER, fresh.GetCurrentSize());
    }

    [Fact]
    public void PersistentValuesComeBackFromTheSaveFile()
    {
        new PersistentVariable<double>("money", 0).Value = 1234.5;
        new PersistentVariable<bool>("vibrations", true).Value = false;
        new PersistentVariable<string>("lastDate", "").Value = "42";
        // Written values survive a new session and override the defaults they are read back with;
        // "power" was never written, so its default 7 comes back.
        NewSession();
        Assert.Equal(1234.5, new PersistentVariable<double>("money", 0).Value);
        Assert.False(new PersistentVariable<bool>("vibrations", true).Value);
        Assert.Equal("42", new PersistentVariable<string>("lastDate", "").Value);
        Assert.Equal(7, new PersistentVariable<int>("power", 7).Value);
    }

    [Fact]
    public void TerrainSectionsLieEndToEndAndScaleByIndexAndSize()
    {
        Saved(("size", 70));
        Open();
        // Simulated time passes so the sections exist before they are searched.
        Do("wait 0.2");
        var sections = UnityEngine.Object.FindObjectsOfType<TerrainLevel>().OrderBy(t => t.TerrainIndex).ToArray();
        // With size 70, big is about 1.0857. Section i is scaled big + 0.5 * i, and each section
        // starts 40 times the previous one's scale further along z.
        float big = 76 / 70f;
        Assert.Equal(new[] { 0, 1, 2 }, sections.Select(t => t.TerrainIndex));
        Assert.Equal(new[] { big, big + 0.5f, big + 1 }, sections.Select(t => t.transform.localScale.x));
        Assert.Equal(-5 + 40 * big, sections[1].transform.position.z, 3);
        Assert.Equal(-5 + 40 * big + 40 * (big + 0.5f), sections[2].transform.position.z, 3);
        Assert.Equal(6f, TerrainManager.GetTerrainScale(10), 5);
        var house = sections[1].GetComponentInChildren<DestructibleObject>();
        Assert.Same(sections[1], house.Parent);
        Assert.Same(house.transform, house.particles.transform.parent);
    }

    [Fact]
    public void ProgressTargetPassesSeveralSectionsInOneRun()
    {
        Saved(("topDistance", 10.0), ("topDistanceIndex", 0));
        Open();
        // Dying at z = 150 makes that the best distance. The target advances by 40 and then 60,
        // which reaches only 100, so it adds another 80 to reach 180.
        Player.Instance.transform.position = new Vector3(0, 0.5f, 150);
        Player.Instance.Die();
        Assert.Equal(150, ProgressBar.Instance.BestDistance, 3);
        Assert.Equal(40 + 60 + 80, ProgressBar.Instance.TopDistance, 3);
    }

    [Fact]
    public void OfflineGainsNeedSixMinutes()
    {
        // The last date is five minutes ago, short of six, so no offline gain is shown or stored.
        Saved(("lastDate", DateTime.Now.AddMinutes(-5).ToBinary().ToString()));
        Open();
        Assert.DoesNotContain("OfflineGain", Screen());
        Assert.Equal(0, new PersistentVariable<double>("offlineGain", 0).Value);
    }

    [Fact]
    public void ScorePopupsAreClampedToTheMiddleOfTheScreen()
    {
        Open();
        // On an 800 by 1600 screen, a popup raised at (1000, 800, 600) ends at (500, 1000, 0).
        EngineHost.SetScreen(800, 1600);
        Events.Instance.Raise(new OnScoreSpawnEvent { Position = new Vector3(1000, 800, 600), ScoreGained = 10 });
        var popup = UnityEngine.Object.FindObjectOfType<AddScoreDisplay>().GetComponentInChildren<WorldScore>();
        Assert.Equal(new Vector3(500, 1000, 0), popup.transform.position);
    }

    [Fact]
    public void VideoOfferWaitsForTheNextDeathWhenNoVideoIsAvailable()
    {
        Environment.SetEnvironmentVariable("GAME_COHORT", "RewardVideoUpgrade");
        Environment.SetEnvironmentVariable("GAME_NO_VIDEO", "1");
        Saved(("needsTutorial", false));
        Open();
        var menu = UnityEngine.Object.FindObjectOfType<IncrementalMenu>();
        // While no video is available, each death adds to GameCountBuffer. The first death after a
        // video becomes available resets it and shows the video image on exactly one upgrade row.
        Player.Instance.Die();
        Player.Instance.Die();
        Assert.Equal(2, menu.GameCountBuffer);
        Environment.SetEnvironmentVariable("GAME_NO_VIDEO", null);
        Player.Instance.Die();
        Assert.Equal(0, menu.GameCountBuffer);
        var offer = Assert.Single(new[] { menu.Power, menu.Size, menu.OfflineEarnings }, row => row.RVImg.enabled);

        // Money earned since the offer: the next game puts the row back to buying.
        PlayerStats.Instance.Money = 100000;
        // The launch event switches the offer row back to its cost text, and clicking it then
        // spends money.
        Events.Instance.Raise(new OnLaunchGameEvent());
        Assert.True(!offer.RVImg.enabled && offer.CostText.enabled);
        offer.Button.onClick.Invoke();
        Assert.True(PlayerStats.Instance.Money < 100000);
    }

    [Fact]
    public void LoaderFadesRunActionsAtFullCoverIgnoreOverlapsAndSwitchScenes()
    {
        int loads = 0, ran = 0, ignored = 0;
        EngineHost.RegisterScene("First", () => { });
        EngineHost.RegisterScene("Second", () => loads++);
        EngineHost.Start();
        var fader = new GameObject("Fader").AddComponent<Fader>();
        // Keeps the fader alive across the scene switch below, so its loader keeps running.
        UnityEngine.Object.DontDestroyOnLoad(fader.gameObject);
        // The second Fade comes while the first is still running and is ignored. After 0.2 s a
        // texture is drawn but the action has not run; after 0.3 s it has run; after 0.6 s Process
        // is null and nothing is drawn.
        fader.Loader.Fade(() => ran++, 0.5f);
        fader.Loader.Fade(() => ignored++, 0.5f);
        EngineHost.Run(0.2f);
        Assert.Equal(0, ran);
        Assert.Contains(GUI.DrawnThisFrame, d => d.StartsWith("Texture"));
        EngineHost.Run(0.1f);
        Assert.Equal(1, ran);
        EngineHost.Run(0.3f);
        Assert.Null(fader.Loader.Process);
        Assert.Empty(GUI.DrawnThisFrame);
        Assert.Equal(0, ignored);

        // Both switches overlap within the same 0.4 s. Scene "Second" is loaded exactly once, and
        // the loader then goes idle.
        fader.Loader.SwitchStage(Color.black, 0.2f, 1);
        fader.Loader.SwitchStage(Color.black, 0.2f, "First");
        EngineHost.Run(0.4f);
        Assert.Equal(1, loads);
        Assert.Null(fader.Loader.Process);
    }

    [Fact]
    public void TrianglesContainTheirInsidePointsOnlyAndDegenerateOnesNone()
    {
        Vector3 a = Vector3.zero, b = new Vector3(2, 0, 0), c = new Vector3(0, 2, 0);
        // The point (2, 2) lies beyond the hypotenuse x + y = 2. The third triangle uses onLine as
        // its own vertex, so it is collinear with a and b and contains no point, not even its own
        // corner.
        Vector3 inside = new Vector3(0.5f, 0.5f, 0), outside = new Vector3(2, 2, 0), onLine = new Vector3(1, 0, 0);
        Assert.True(ShatterToolkit.Tools.IsPointInsideTriangle(ref inside, ref a, ref b, ref c));
        Assert.False(ShatterToolkit.Tools.IsPointInsideTriangle(ref outside, ref a, ref b, ref c));
        Assert.False(ShatterToolkit.Tools.IsPointInsideTriangle(ref onLine, ref a, ref b, ref onLine));
        // An edge's line is its end position minus its start position.
        var edge = new ShatterToolkit.Edge(new ShatterToolkit.Point { position = a }, new ShatterToolkit.Point { position = b });
        Assert.Equal(b - a, edge.line);
    }
}
