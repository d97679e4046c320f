/*
 * Drives single runs of the game frame by frame and checks ball, camera, terrain, scoring and UI
 * behaviour against the objects in the scene. Helpers find terrain sections by TerrainIndex and
 * child objects by name, and they read values off the printed screen. RunUntil steps frames until
 * a condition holds or 1500 frames have passed. Steering is measured as the ball's sideways shift
 * over one drag, and SteerWithoutEnding feeds raw touches to EngineHost to check that a touch
 * ending without an Ended phase leaves no sideways speed. Cohorts are chosen through GAME_COHORT
 * before Open is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EmptyGame.Misc;
using PolygonArsenal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests : GameTestBase
{
    /// <summary>
    /// Sorted by TerrainIndex, which is also the order the sections lie along the track.
    /// </summary>
    static TerrainLevel[] Sections() { return Object.FindObjectsOfType<TerrainLevel>().OrderBy(t => t.TerrainIndex).ToArray(); }

    static TerrainLevel Section(int index) { return Sections().First(t => t.TerrainIndex == index); }

    /// <summary>
    /// The true argument includes inactive children. First throws when no child has the name.
    /// </summary>
    static T Named<T>(Component root, string name) where T : Component { return root.GetComponentsInChildren<T>(true).First(c => c.name == name); }

    static string Text(string name)
    {
        // Returns the rest of the first trimmed screen line that begins with the name followed by
        // a colon and a space; a line reading Best: 120 gives 120 for Best.
        return Screen().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(name + ": ")).Substring(name.Length + 2);
    }

    static void RunUntil(Func<bool> done)
    {
        // Steps at most 1500 frames. The assert after the loop fails the test if the condition
        // never held, so the test cannot hang.
        for (int i = 0; i < 1500 && !done(); i++) EngineHost.Frame();
        Assert.True(done());
    }

    static Transform Ball { get { return Player.Instance.transform; } }

    [Fact]
    public void OpenLoadsGameFromPreloadCapsFpsAndResetsAtStartLine()
    {
        // The frame rate is set to -1 first so that a later 60 can only come from the game's own
        // start-up.
        Application.targetFrameRate = -1;
        Open();
        Assert.NotNull(GameManager.Instance);
        Assert.NotNull(Object.FindObjectOfType<Preload>());
        Assert.Equal(60, Application.targetFrameRate);
        // A GUI label showing fps must have been drawn in this frame.
        Assert.Contains(GUI.DrawnThisFrame, d => d.StartsWith("Label") && d.Contains("fps"));
        Assert.True(Player.Instance.Alive);
        Assert.False(Player.Instance.Playing);
        Assert.Equal(0, Player.Instance.GetDistanceTraveled());
        // At the start line exactly sections 0, 1 and 2 exist.
        Assert.Equal(new[] { 0, 1, 2 }, Sections().Select(t => t.TerrainIndex));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TapLaunchesBallCameraEasesThenFollowsPauseAndTrailShow()
    {
        Environment.SetEnvironmentVariable("GAME_COHORT", "Trail");
        Open();
        var cam = Camera.main.transform;
        // This is the z distance from the ball to the camera at rest, which the camera keeps once
        // it follows.
        float offset = cam.position.z - Ball.position.z;
        Assert.DoesNotContain("[Pause]", Screen());
        Do("tap");
        Do("wait 0.25");
        Assert.True(Player.Instance.Playing);
        // A quarter second after the tap the camera has moved at least 0.5 forward but still
        // trails its follow position by at least 0.1, so it is easing in.
        Assert.InRange(cam.position.z, offset + 0.5f, Ball.position.z + offset - 0.1f);
        float z = Ball.position.z;
        Do("wait 2");
        Assert.True(Ball.position.z > z + 20);
        // After two seconds the camera sits exactly at the resting offset from the ball.
        Assert.Equal(Ball.position.z + offset, cam.position.z, 2);
        Assert.Contains("[Pause]", Screen());
        Assert.True(Player.Instance.Trail.isPlaying);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Returns how far sideways the ball moved during one 300-pixel drag command.
    /// </summary>
    static float Steer()
    {
        float x = Ball.position.x;
        Do("drag 300");
        return Ball.position.x - x;
    }

    /// <summary>A steering touch that ends without an Ended phase: cancelled, or gone (null). Returns the sideways speed left.</summary>
    static float SteerWithoutEnding(TouchPhase? last)
    {
        var start = new Vector2(540, 960);
        EngineHost.Touch(start);
        // Frame one puts the finger down. Frame two moves it 300 pixels to the right, which starts
        // a sideways push.
        EngineHost.Frame();
        EngineHost.Touch(start + new Vector2(300, 0), TouchPhase.Moved);
        EngineHost.Frame();
        // Frame three keeps the same spot with the given phase, or shows no touch at all when last
        // is null, so an Ended phase is never seen.
        EngineHost.Touch(last.HasValue ? start + new Vector2(300, 0) : (Vector2?)null, last ?? TouchPhase.Moved);
        EngineHost.Frame();
        // Clears the touch so later frames start with no finger down.
        EngineHost.Touch(null);
        // Read straight after the touch that never ended: 0 means steering stopped.
        return Ball.GetComponent<Rigidbody>().velocity.x;
    }

    [Fact]
    public void DragSteersScaledBySensitivityAlsoWithPlayerMovement()
    {
        Open();
        Do("tap");
        Do("wait 0.5");
        // Without the Trail cohort the trail does not play.
        Assert.False(Player.Instance.Trail.isPlaying);
        float slow = Steer();
        Do("slide 3");
        // After slide 3 the same drag must move the ball at least one and a half times as far.
        float fast = Steer();
        Assert.True(slow > 0.5f, "steered " + slow);
        Assert.True(fast > slow * 1.5f, slow + " then " + fast);
        Assert.Equal(0, SteerWithoutEnding(TouchPhase.Canceled));
        Assert.Equal(0, SteerWithoutEnding(null));
        Assert.Empty(EngineHost.Errors);

        // This second part of the test resets the engine and session as a restart would, now under
        // StrongerGravity.
        EngineHost.Reset();
        NewSession();
        Environment.SetEnvironmentVariable("GAME_COHORT", "StrongerGravity");
        Open();
        // Swaps the joystick component out for PlayerMovement so the steering checks below run
        // through PlayerMovement.
        Player.Instance.GetComponent<PlayerJoystickMovement>().enabled = false;
        Player.Instance.GetComponent<PlayerMovement>().enabled = true;
        Do("tap");
        // The launch push is five times the base in this cohort, once.
        Assert.InRange(Ball.position.z, 0.5f, 1.5f);
        Do("wait 0.5");
        Assert.True(Ball.position.z > 5);
        Assert.True(Steer() > 0.05f);
        Assert.Equal(0, SteerWithoutEnding(TouchPhase.Canceled));
        Assert.Equal(0, SteerWithoutEnding(null));
        // The ball runs until it dies, and the three-second wait lets the reset bring it back
        // alive.
        RunUntil(() => !Player.Instance.Alive);
        Do("wait 3");
        Assert.True(Player.Instance.Alive);
        // The speed cap rose during the first run's ramp; the next run starts again from the base.
        Do("tap");
        float top = 0;
        // Tracks the top speed over 120 frames of the second run, which must stay between 15 and
        // just over 20.
        for (int i = 0; i < 120; i++, EngineHost.Frame()) top = Math.Max(top, Ball.GetComponent<Rigidbody>().velocity.magnitude);
        Assert.InRange(top, 15, 20.01f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RollingSmashesWeakerObjectsTintsStrongerAndBarrelBlastsNeighbours()
    {
        Environment.SetEnvironmentVariable("GAME_COHORT", "ExplosionObject");
        Open();
        var first = Section(0);
        // Activating the first section's coin directly counts its gain however the ball rolls.
        Named<Collectible>(first, "Coin").Activate();
        var house = Named<DestructibleObject>(first, "House");
        var tower = Named<DestructibleObject>(first, "Tower");
        var peasant = Named<KillablePeople>(first, "Peasant");
        var blast = Named<ParticleSystem>(first, "Blast");
        var strong = Named<DestructibleObject>(Section(2), "Tower");
        var gains = new List<double>();
        // Records every score popup's gain so their sum can be checked against the current score.
        Events.Instance.AddListener<OnScoreSpawnEvent>(e => gains.Add(e.ScoreGained));
        Do("tap");
        // When the barrel's blast plays the ball is still more than one unit short of the tower,
        // so the tower's pieces were freed by the blast and not by the ball.
        RunUntil(() => blast.isPlaying);
        Assert.True(Ball.position.z < tower.transform.position.z - 1);
        Assert.All(tower.GetComponentsInChildren<Rigidbody>(), rb => Assert.False(rb.isKinematic));
        Do("wait 0.5");
        var shard = house.GetComponentsInChildren<Rigidbody>()[0];
        Assert.False(shard.isKinematic);
        // Half a second later a house piece is loose and shrunk to a scale between 0.1 and 0.9.
        Assert.InRange(shard.transform.localScale.x, 0.1f, 0.9f);
        Assert.False(peasant.GetComponent<Collider>().isTrigger);
        // Each listed gain must appear at least once, and the current score must equal the sum of
        // all gains. Which object gives which amount is not fixed here.
        Assert.Contains(100.0, gains);
        Assert.Contains(50.0, gains);
        Assert.Contains(2000.0, gains);
        Assert.Contains(150.0, gains);
        Assert.Equal(gains.Sum(), ScoreManager.Instance.CurrentScore);
        Assert.Contains(Object.FindObjectsOfType<FX>(), fx => fx.Type == EFXType.Destroy && fx.Particles.isPlaying);
        Assert.Contains(Object.FindObjectsOfType<WorldScore>(), w => w.GetComponent<TextMeshPro>() != null && w.GetComponent<TextMeshPro>().text.StartsWith("+"));
        // The tower in section 2 gets a GREY material and the house in that section does not.
        Assert.StartsWith("GREY", strong.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.DoesNotContain("GREY", Named<DestructibleObject>(Section(2), "House").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SectionsCycleAheadGrowAndWidenViewInRandomLevels()
    {
        Environment.SetEnvironmentVariable("GAME_COHORT", "RandomLevels");
        Saved(("power", 4));
        Open();
        Do("wait 0.5");
        var cam = Camera.main;
        // Fog end and far clip values at the start, compared after the run.
        float fog = RenderSettings.fogEndDistance, far = cam.farClipPlane;
        var first = Section(0);
        Do("tap");
        Do("wait 7");
        var shown = Sections();
        Assert.Equal(3, shown.Length);
        // After seven seconds the sections behind have been recycled: the first one shown has
        // index 2 or more, and the last one lies ahead of the ball.
        Assert.True(shown[0].TerrainIndex >= 2);
        Assert.True(shown[2].transform.position.z > Ball.position.z);
        for (int i = 0; i < shown.Length; i++)
        {
            // Names cycle A, B, C by index modulo 3, so index 4 must be a TerrainB.
            Assert.StartsWith(new[] { "TerrainA", "TerrainB", "TerrainC" }[shown[i].TerrainIndex % 3], shown[i].name);
            if (i == 0) continue;
            Assert.True(shown[i].transform.localScale.x > shown[i - 1].transform.localScale.x);
            // Each section starts where the previous one ends, at its z plus Size times x scale; a
            // section at z 100 with Size 50 and scale 1.2 puts the next at 160.
            Assert.Equal(shown[i - 1].transform.position.z + shown[i - 1].Size * shown[i - 1].transform.localScale.x, shown[i].transform.position.z, 2);
        }
        // The original first section was reused and now carries index 3.
        Assert.Equal(3, first.TerrainIndex);
        Assert.True(RenderSettings.fogEndDistance > fog);
        Assert.True(cam.farClipPlane > far);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DeathAgainstStrongerObjectCreditsScoreShowsSignAndResets()
    {
        Environment.SetEnvironmentVariable("GAME_COHORT", "SignInWorld");
        Open();
        // Money before the run, to which the run's score must be added at death.
        double money = PlayerStats.Instance.Money;
        var strong = Named<DestructibleObject>(Section(2), "Tower");
        var shadow = Player.Instance.GetComponentInChildren<Projector>();
        var cam = Camera.main.transform;
        var rotation = cam.rotation;
        Do("tap");
        RunUntil(() => !Player.Instance.Alive);
        float z = Ball.position.z;
        // Death comes within 3 units before the section 2 tower, whose pieces stay kinematic
        // because it was not smashed.
        Assert.InRange(z, strong.transform.position.z - 3, strong.transform.position.z);
        Assert.All(strong.GetComponentsInChildren<Rigidbody>(), rb => Assert.True(rb.isKinematic));
        Assert.False(shadow.enabled);
        // The best distance becomes the death distance.
        Assert.Equal(z, ProgressBar.Instance.BestDistance, 3);
        double score = ScoreManager.Instance.CurrentScore;
        Assert.True(score > 0);
        Assert.Equal(money + score, PlayerStats.Instance.Money);
        // The screen's LastGain line uses the same short format as ToShortString, with +$ in
        // front.
        Assert.Equal("+$" + score.ToShortString(), Text("LastGain"));
        Do("wait 0.1");
        // A tenth of a second later the camera has turned away from its starting rotation.
        Assert.NotEqual(rotation, cam.rotation);
        var sign = Object.FindObjectOfType<Sign>();
        // The sign stands at the death z and shows that distance rounded to a whole number.
        Assert.Equal(z, sign.transform.position.z, 3);
        Assert.Equal(z.ToString("0"), sign.Text.text);
        // Two seconds on, the run has reset to a live, idle ball at distance zero with its shadow
        // back on.
        Do("wait 2");
        Assert.True(Player.Instance.Alive);
        Assert.False(Player.Instance.Playing);
        Assert.Equal(0, Player.Instance.GetDistanceTraveled());
        Assert.True(shadow.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CrossingFinishAliveRaisesLevelStopsCameraAndNextResetUsesNextFog()
    {
        // With power 4 saved and no tutorial, the ball is expected to cross the finish alive.
        Saved(("power", 4), ("needsTutorial", false));
        Open();
        var fog = RenderSettings.fogColor;
        var cam = Camera.main.transform;
        Do("tap");
        RunUntil(() => LevelManager.Instance.Level == 1);
        Assert.True(Player.Instance.Alive);
        var levelIcon = Named<RectTransform>(Object.FindObjectOfType<LevelProgressionDisplayer>(), "PlayerIcon");
        // The level bar's icon sits at about 1, the end of the bar, with equal min and max
        // anchors.
        Assert.InRange(levelIcon.anchorMax.x, 0.9f, 1.1f);
        Assert.Equal(levelIcon.anchorMin.x, levelIcon.anchorMax.x);
        var panel = Object.FindObjectOfType<LevelFinishDisplayer>();
        Assert.Equal(ScoreManager.Instance.CurrentScore.ToShortString(), Named<TextMeshProUGUI>(panel, "LevelGain").text);
        Assert.True(Named<ParticleSystem>(Object.FindObjectOfType<ParticlesOnFinish>(), "Fireworks").isPlaying);
        Assert.True(Named<ParticleSystem>(Object.FindObjectOfType<FinishLine>(), "Confetti").isPlaying);
        // After the finish the ball keeps rolling while the camera stays where it was.
        float camZ = cam.position.z, z = Ball.position.z;
        Do("wait 0.5");
        Assert.True(Ball.position.z > z + 5);
        Assert.Equal(camZ, cam.position.z);
        Assert.Contains("LevelGain: ", Screen());
        RunUntil(() => !Player.Instance.Alive);
        Assert.Null(Object.FindObjectOfType<Sign>());
        // After the reset the next level's look is in use: fog colour 0.9, 0.7, 0.5 and the
        // WesternSky skybox.
        Do("wait 2.1");
        Assert.NotEqual(fog, RenderSettings.fogColor);
        Assert.Equal(new Color(0.9f, 0.7f, 0.5f), RenderSettings.fogColor);
        Assert.Equal("WesternSky", RenderSettings.skybox.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void DistanceBarShowsRunThenBestAndNextTarget()
    {
        // With topDistance saved at 100, the fill amount is the ball's z divided by 100.
        Saved(("topDistance", 100));
        Open();
        var bar = Object.FindObjectOfType<BestScoreProgressBar>();
        var fill = Named<Image>(bar, "Fill");
        Do("tap");
        Do("wait 0.5");
        int distance = int.Parse(Text("Distance"));
        Assert.True(distance > 0);
        Assert.Equal(Ball.position.z / 100, fill.fillAmount, 2);
        var icon = Named<RectTransform>(bar, "PlayerIcon");
        // Both player icon anchors equal the fill amount, so the icon sits at the end of the fill.
        Assert.Equal(new[] { fill.fillAmount, fill.fillAmount }, new[] { icon.anchorMin.x, icon.anchorMax.x });
        Do("wait 0.5");
        Assert.True(int.Parse(Text("Distance")) > distance);
        RunUntil(() => !Player.Instance.Alive);
        // The run went past 100, and the Image fillAmount setter clamps the value to 1.
        Assert.Equal(1, fill.fillAmount);
        // After the reset, Best and Target show rounded whole numbers, the distance and fill
        // return to 0, and the best icon's anchor is best over target; a best of 150 against a
        // target of 200 gives 0.75.
        Do("wait 2.1");
        var progress = ProgressBar.Instance;
        Assert.True(progress.BestDistance > 100);
        Assert.Equal(progress.BestDistance.ToString("0"), Text("Best"));
        Assert.True(progress.TopDistance >= progress.BestDistance);
        Assert.Equal(progress.TopDistance.ToString("0"), Text("Target"));
        Assert.Equal("0", Text("Distance"));
        Assert.Equal(0, fill.fillAmount);
        var best = Named<RectTransform>(bar, "BestIcon");
        Assert.True(best.gameObject.activeSelf);
        Assert.Equal((float)(progress.BestDistance / progress.TopDistance), best.anchorMax.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LightFadesAwayWindmillTurnsAndCollectParticlesPlay()
    {
        // offlineGain is saved at 500 so that Collect can be clicked.
        Saved(("offlineGain", 500));
        Open();
        var torch = Named<Light>(Section(0), "Torch");
        var windmill = Named<PolygonRotation>(Section(0), "Windmill").transform;
        float intensity = torch.intensity;
        float angle = windmill.rotation.eulerAngles.z;
        // The torch starts partly lit and dims. Within 0.75 seconds it is destroyed and then
        // compares equal to null.
        Assert.InRange(intensity, 0.01f, 0.99f);
        Do("wait 0.25");
        Assert.True(torch.intensity < intensity);
        // The windmill turns between 20 and 25 degrees around z in a quarter second.
        Assert.InRange(windmill.rotation.eulerAngles.z - angle, 20, 25);
        Do("wait 0.5");
        Assert.True(torch == null);
        var effects = Object.FindObjectOfType<ParticlesOnCollect>();
        // A plain Collect plays only the Coins effect. Raising OnCollectMoneyEvent with
        // IsRewardedVideo adds CoinRain, and OnCollectEvent plays CollectSparkle.
        Assert.Equal("", Do("click Collect"));
        Assert.True(Named<ParticleSystem>(effects, "Coins").isPlaying);
        Assert.False(Named<ParticleSystem>(effects, "CoinRain").isPlaying);
        Events.Instance.Raise(new OnCollectMoneyEvent { IsRewardedVideo = true });
        Assert.True(Named<ParticleSystem>(effects, "CoinRain").isPlaying);
        Assert.False(Named<ParticleSystem>(effects, "CollectSparkle").isPlaying);
        Events.Instance.Raise(new OnCollectEvent());
        Assert.True(Named<ParticleSystem>(effects, "CollectSparkle").isPlaying);
        Assert.Empty(EngineHost.Errors);
    }
}
