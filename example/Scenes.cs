// The engine's part, first half: the two build scenes, built in code as a designer would lay them out
// in the editor, with blank placeholder art. Private fields are set through the stand-in's
// serialisation (EngineHost.SetField), as the inspector sets them.
using System.Collections.Generic;
using EmptyGame.Misc;
using PolygonArsenal;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Register gives layer 8 the name Destructible, and Destructible puts every destructible
    /// building on it.
    /// </summary>
    public const int DESTRUCTIBLE_LAYER = 8;

    /// <summary>Cohorts that get the money-only upgrade menu; the video menu is for RewardVideoUpgrade.</summary>
    static readonly List<string> OTHER_COHORTS = new List<string> { "", "UpgradeFeedBack", "SignInWorld", "Trail", "AddAnim", "StrongerGravity", "ExplosionObject", "RandomLevels" };

    /// <summary>
    /// Open calls this before EngineHost.Start, so both scene builders and the layer name exist
    /// when the first scene loads.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Preload", Preload);
        EngineHost.RegisterScene("Game", Game);
        EngineHost.DeclareLayer(DESTRUCTIBLE_LAYER, "Destructible");
    }

    static void Preload()
    {
        // The loader, FPS manager, FPS display and DontDestroyOnLoad component all sit on one
        // GameObject.
        var go = new GameObject("Preload");
        go.AddComponent<Preload>();
        go.AddComponent<FPSManager>();
        go.AddComponent<FPSDisplayer>();
        go.AddComponent<DontDestroyOnLoad>();
    }

    static void Game()
    {
        new GameObject("ForcePreload").AddComponent<ForcePreload>();
        // Prefabs live under an inactive root: they never run, their clones do.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // The player is built first because the camera, the camera's LookAt and the sensitivity
        // slider all refer to it or its joystick movement.
        var player = Player(prefabs.transform);
        var joystick = player.GetComponent<PlayerJoystickMovement>();

        // The camera sits at (0, 6.5, -12) and is pitched 20 degrees down; PlayerCamera gets a
        // similar offset of (0, 6, -12).
        var camera = Go("Main Camera", null, new Vector3(0, 6.5f, -12));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(20, 0, 0);
        camera.AddComponent<Camera>();
        // Add takes field names and values in pairs, so LookAt receives the player transform and
        // _stopTimer receives 1.5.
        Add<PlayerCamera>(camera, "LookAt", player.transform, "Offset", new Vector3(0, 6, -12), "_stopTimer", 1.5f, "_smoothMovementTimer", 1f);
        camera.AddComponent<CameraShake>();
        Add<SettingsResizer>(camera, "_baseCameraDistance", 100f, "_cameraDistancePerLevel", 20f, "_cameraPerSize", 5f);

        var managers = new GameObject("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<ScoreManager>();
        // Two level entries, Medieval and Western; Level also uses each fog colour for that
        // level's sky material.
        Add<LevelManager>(managers, "_infos", new List<LevelInfos> { Level(ETerrainType.Medieval, new Color(0.6f, 0.7f, 0.9f)), Level(ETerrainType.Western, new Color(0.9f, 0.7f, 0.5f)) });
        managers.AddComponent<ProgressBar>();
        var fx = Go("DestroyFX", prefabs.transform);
        var fxParticles = fx.AddComponent<ParticleSystem>();
        // With stopAction set to Disable, the particle system turns off its own GameObject when it
        // stops.
        fxParticles.stopAction = ParticleSystemStopAction.Disable;
        // Add returns the FX component, so it becomes the list element registered as the Destroy
        // effect.
        Add<FXManager>(managers, "FXPrefabs", new List<FX> { Add<FX>(fx, "Particles", fxParticles, "Type", EFXType.Destroy) });
        var worldScore = Go("WorldScore", prefabs.transform);
        // The world popup uses a TextMeshPro and sets the _textMesh field; the canvas popup below
        // uses the UI text and _textMeshUI.
        Add<WorldScoreManager>(managers, "_worldScorePrefab", Popup(worldScore, worldScore.AddComponent<TextMeshPro>(), "_textMesh"));

        // Terrain reads these by position: index 0 for houses, 1 for towers, 2 for peasants. The
        // order must hold, and at least three entries are needed.
        var profiles = new[] { Profile("House", 2, 100, 0.2f, EBoostType.Small), Profile("Tower", 4, 150, 0.3f, EBoostType.Medium), Profile("Peasant", 1, 50, 0, EBoostType.Small) };
        var start = Go("StartingZone", null, new Vector3(0, 0, -5));
        Add<StartingTerrain>(start, "TerrainType", ETerrainType.Medieval);
        // Three terrain prefabs, one each for Medieval, Western and Modern. The starting zone's
        // own StartingTerrain is passed as the one-element _startingTerrain list.
        Add<TerrainManager>(start, "TerrainPrefabs", new List<TerrainLevel> {
                Terrain("TerrainA", prefabs.transform, ETerrainType.Medieval, profiles),
                Terrain("TerrainB", prefabs.transform, ETerrainType.Western, profiles),
                Terrain("TerrainC", prefabs.transform, ETerrainType.Modern, profiles) },
            "TerrainsDisplayed", 3, "ObstacleColor", Color.red, "_startingTerrain", new List<StartingTerrain> { start.GetComponent<StartingTerrain>() });

        // The finish line is a 30 by 10 by 1 trigger at z 275 in world space.
        var finish = Go("FinishLine", null, new Vector3(0, 0, 275));
        Box(finish, new Vector3(30, 10, 1), true);
        Add<FinishLine>(finish, "_particles", new List<ParticleSystem> { Particles("Confetti", finish.transform) });

        // The canvas is built after the player so the joystick movement can be handed to the
        // sensitivity slider.
        Canvas(prefabs.transform, joystick);
        new GameObject("IAP").AddComponent<IAPPurchaseDelegate>();
        new GameObject("Explosion").AddComponent<Explosion>();
    }

    static GameObject Player(Transform prefabs)
    {
        // Placed at y 0.5 with a sphere radius of 0.5, so the ball's bottom starts at y 0.
        var player = Go("Player", null, new Vector3(0, 0.5f, 0));
        player.tag = "Player";
        var rb = player.AddComponent<Rigidbody>();
        rb.mass = 100;
        player.AddComponent<SphereCollider>().radius = 0.5f;
        var visual = Go("Visual", player.transform).AddComponent<MeshRenderer>();
        visual.sharedMaterial = Mat("Ball", Color.white);
        var trail = Particles("Trail", player.transform);
        trail.loop = true;

        // The sign lives under the inactive prefab root, so only its clones run; Player receives
        // it as ProgressionSign.
        var sign = Go("Sign", prefabs);
        sign.AddComponent<Animation>();
        Add<Sign>(sign, "Text", Text("Distance", sign.transform), "SignMat", Mat("Sign", Color.white), "SignColor", new[] { Color.red, Color.green });

        // Three upgrade effects in a fixed order: power, size, offline.
        Add<Player>(player, "UpgradeEffect", new[] { Particles("PowerEffect", player.transform), Particles("SizeEffect", player.transform), Particles("OfflineEffect", player.transform) },
            "Trail", trail, "ProgressionSign", sign);
        player.AddComponent<PlayerStats>();
        // Both movement components share the same Rigidbody through _rb.
        Add<PlayerJoystickMovement>(player, "_baseMaxSpeed", 20f, "_dragForce", 1f, "_maxMovement", 1f, "_firstImpulse", 600f, "_sizeFirstImpulseModifier", 0.1f, "_rb", rb);
        // The older movement, kept switched off: the joystick one moves the ball.
        Add<PlayerMovement>(player, "_maxSpeed", 20f, "_dragForce", 20f, "_firstImpulse", 1000f, "_rb", rb, "_impulseMagnitudeShakeThreshold", 500f).enabled = false;

        var shards = new List<Rigidbody>();
        for (int i = 0; i < 4; i++)
        {
            // Offsets come from (i % 2 - 0.5, 0, i / 2 - 0.5) times 0.4, with integer division for
            // i / 2. This puts the shards at the four corners, plus or minus 0.2 on x and z; for
            // example, i = 3 gives (0.2, 0, 0.2).
            var shard = Go("BallShard" + i, player.transform, new Vector3(i % 2 - 0.5f, 0, i / 2 - 0.5f) * 0.4f);
            var shardBody = shard.AddComponent<Rigidbody>();
            // Shards start kinematic, with their colliders and renderers off; the list goes to
            // PlayerExplosion as _shards.
            shardBody.isKinematic = true;
            Box(shard, Vector3.one * 0.3f, false).enabled = false;
            shard.AddComponent<MeshRenderer>().enabled = false;
            shards.Add(shardBody);
        }
        // The explosion component sits on its own child, but its burst particles are parented to
        // the player.
        Add<PlayerExplosion>(Go("PlayerExplosion", player.transform), "_particles", Particles("Burst", player.transform), "_playerVisual", visual, "_shards", shards, "_explosionForce", 50f, "_rotation", 10f);
        var shadow = Go("Shadow", player.transform).AddComponent<Projector>();
        shadow.orthographicSize = 1;
        Add<PlayerShadow>(shadow.gameObject, "_projector", shadow);
        return player;
    }

    /// <summary>
    /// Each terrain prefab is 40 units long, matching Size 40 below. The ground box is 30 by 1 by
    /// 40, centred at (0, -0.5, 20), so it spans local z 0 to 40 with its top at y 0.
    /// </summary>
    static TerrainLevel Terrain(string name, Transform prefabs, ETerrainType type, DestructibleProfile[] profiles)
    {
        var root = Go(name, prefabs);
        var material = Mat(name, Color.gray);
        var ground = Go("Ground", root.transform, new Vector3(0, -0.5f, 20));
        Box(ground, new Vector3(30, 1, 40), false);
        ground.AddComponent<MeshRenderer>().sharedMaterial = material;
        // House at z 12 and tower at z 32 on the ground's span, using the first two profiles.
        Destructible(root.transform, "House", new Vector3(0, 1, 12), profiles[0], material);
        Destructible(root.transform, "Tower", new Vector3(0, 1, 32), profiles[1], material);

        var peasant = Go("Peasant", root.transform, new Vector3(0, 0.5f, 18));
        Box(peasant, Vector3.one, true);
        // A trigger box with a gravity-free Rigidbody at z 18, using the third profile.
        peasant.AddComponent<Rigidbody>().useGravity = false;
        peasant.AddComponent<Animator>();
        peasant.AddComponent<Peasent>();
        Add<KillablePeople>(peasant, "Profile", profiles[2]);

        // The coin is a trigger at z 24, with visual, death and idle particles set as children.
        var coin = Go("Coin", root.transform, new Vector3(0, 1, 24));
        Box(coin, Vector3.one, true);
        Add<Collectible>(coin, "_visual", Go("CoinVisual", coin.transform), "_deathParticles", Particles("CoinBurst", coin.transform), "_idleParticles", Particles("CoinSparkle", coin.transform));

        var car = Go("Car", root.transform, new Vector3(6, 0.5f, 0));
        car.AddComponent<MeshRenderer>().sharedMaterial = material;
        // MinZ 0 and MaxZ 40 match the ground's local span; Speed is given as an int.
        Add<Car>(car, "MinZ", 0f, "MaxZ", 40f, "Speed", 5);

        var barrel = Go("Barrel", root.transform, new Vector3(0, 0.5f, 28));
        Box(barrel, Vector3.one, true);
        // An explosive barrel at z 28, with a radius of 6 and a power of 500.
        Add<ExplosiveObject>(barrel, "ExplosionFx", Particles("Blast", barrel.transform), "ExRadius", 6f, "ExPower", 500f);

        Add<PolygonRotation>(Go("Windmill", root.transform, new Vector3(10, 2, 20)), "rotateVector", new Vector3(0, 0, 90));
        var torch = Go("Torch", root.transform, new Vector3(-10, 2, 20));
        torch.AddComponent<Light>();
        Add<PolygonLightFade>(torch, "life", 0.5f);
        // TerrainLevel is added last and returned, so it is the object the terrain list holds.
        return Add<TerrainLevel>(root, "Size", 40f, "Type", type, "Category", ETerrainCategory.Body);
    }

    /// <summary>
    /// A 3 by 2 by 1 trigger on the Destructible layer, with four shard children.
    /// </summary>
    static void Destructible(Transform parent, string name, Vector3 position, DestructibleProfile profile, Material material)
    {
        var go = Go(name, parent, position);
        go.layer = DESTRUCTIBLE_LAYER;
        Box(go, new Vector3(3, 2, 1), true);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        for (int i = 0; i < 4; i++)
        {
            // Shard x positions follow i * 0.75 - 1.1, giving -1.1, -0.35, 0.4 and 1.15 for shards
            // 0.7 wide. Unlike the ball's shards, their renderers stay on.
            var shard = Go(name + "Shard" + i, go.transform, new Vector3(i * 0.75f - 1.1f, 0, 0));
            shard.AddComponent<Rigidbody>().isKinematic = true;
            Box(shard, new Vector3(0.7f, 2, 1), false).enabled = false;
            shard.AddComponent<MeshRenderer>().sharedMaterial = material;
        }
        Add<DestructibleObject>(go, "Profile", profile, "particles", Particles("Dust", go.transform));
    }

    static void Canvas(Transform prefabs, PlayerJoystickMovement joystick)
    {
        // Children are added in creation order, and Program's Show walks them in that order.
        var canvas = Ui("Canvas", null).transform;
        Menu(canvas, "UpgradeMenu", OTHER_COHORTS);
        // Both menus are built the same way; only their cohort lists differ.
        Menu(canvas, "VideoUpgradeMenu", new List<string> { "RewardVideoUpgrade" });

        var money = Ui("Money", canvas);
        // Money must stay a direct child of the canvas, because Program finds the canvas as this
        // object's parent.
        Add<MoneyDisplayer>(money, "_text", Text("Total", money.transform), "_gainText", Text("Gain", money.transform));

        // Panel with shown true gives alpha 1, so Show lists it and Click can reach its buttons.
        var offline = Panel("OfflineEarnings", canvas, true);
        Add<OfflineMessage>(offline, "_gainText", Text("OfflineGain", offline.transform));
        Button("Collect", offline.transform, offline.GetComponent<OfflineMessage>().CollectMoney);
        var doubleButton = Button("Double", offline.transform, offline.GetComponent<OfflineMessage>().DoubleCollectMoney);
        // The Double button also gets a RewardedVideoButton that refers back to the button itself.
        Add<RewardedVideoButton>(doubleButton.gameObject, "_button", doubleButton);

        var distance = Ui("DistanceBar", canvas);
        Add<BestScoreProgressBar>(distance, "_nextLevelText", Text("Target", distance.transform), "_bestScoreText", Text("Best", distance.transform),
            "_currentDistanceText", Text("Distance", distance.transform), "_fillBarImage", Ui("Fill", distance.transform).AddComponent<Image>(),
            "_characterIconTransform", Ui("PlayerIcon", distance.transform).transform, "_bestScoreIconTransform", Ui("BestIcon", distance.transform).transform);
        var level = Ui("LevelBar", canvas);
        Add<LevelProgressionDisplayer>(level, "_currentLevelText", Text("Level", level.transform), "_nextLevelText", Text("NextLevel", level.transform),
            "_fillBarImage", Ui("Fill", level.transform).AddComponent<Image>(), "_characterIconTransform", Ui("PlayerIcon", level.transform).transform);

        var finish = Panel("LevelFinished", canvas, true);
        Add<LevelFinishDisplayer>(finish, "_gainText", Text("LevelGain", finish.transform));
        var tutorial = Panel("Tutorial", canvas, true);
        tutorial.AddComponent<BlurredBackground>();
        Text("Hint", tutorial.transform, "Upgrade your power, then tap to roll");
        var leaderboard = Panel("LeaderboardPanel", canvas, true);
        // The GameCenterIntegration is added to the panel in the same expression that binds its
        // method to the button.
        Button("Leaderboard", leaderboard.transform, leaderboard.AddComponent<GameCenterIntegration>().ShowLeaderboardUI);

        var shop = Ui("Shop", canvas);
        var iap = shop.AddComponent<IAPUI>();
        var noAds = Button("NoAds", shop.transform, iap.PurchaseNoAds);
        Button("Restore", shop.transform, iap.RestorePurchases);
        // IAPUI was already added above, so its fields are set directly rather than through Add.
        EngineHost.SetField(iap, "NoAdsButton", noAds.gameObject);
        // Message builds hidden panels with alpha 0, so the thanks and failure messages start
        // invisible.
        EngineHost.SetField(iap, "ThanksForPurchaseGameObject", Message("ThanksPanel", shop.transform, "Thank you! Ads are gone."));
        EngineHost.SetField(iap, "PurchaseFailedGameObject", Message("FailedPanel", shop.transform, "Purchase failed"));

        var settings = Ui("Settings", canvas);
        var settingsButtons = settings.AddComponent<SettingsButtons>();
        var settingsButton = Button("Settings", settings.transform, settingsButtons.ClickOnSettings);
        var settingsPanel = Ui("SettingsPanel", settings.transform);
        EngineHost.SetField(settingsButtons, "_buttonsAnimator", settingsPanel.AddComponent<Animator>());
        var gdpr = Button("GDPR", settingsPanel.transform, null);
        // The button is created with no action because GDPRButton must exist on the button before
        // its method can be bound.
        gdpr.onClick.AddListener(gdpr.gameObject.AddComponent<GDPRButton>().ShowGDPRUI);
        var vibration = Button("Vibration", settingsPanel.transform, null);
        var vibrationButton = Add<VibrationButton>(vibration.gameObject, "_vibrationBtnImage", vibration.gameObject.AddComponent<Image>(),
            "_vibrationEnabledSprite", new Sprite { name = "VibrationOn" }, "_vibrationDisabledSprite", new Sprite { name = "VibrationOff" });
        // Same two-step binding: VibrationButton is added to the button's own object, then its
        // OnClick is hooked up.
        vibration.onClick.AddListener(vibrationButton.OnClick);
        var sensitivity = Ui("Sensitivity", settingsPanel.transform);
        // _movement is the player's joystick movement, which the slide command reaches through
        // this slider.
        Add<SensitivitySlider>(sensitivity, "_movement", joystick, "_text", Text("SensitivityValue", sensitivity.transform));

        var pause = Ui("PauseMode", canvas);
        // PauseMode is added first so its method can be bound to both buttons. The later Add finds
        // this same component and only sets its fields.
        var pauseMode = pause.AddComponent<PauseMode>();
        var pauseButton = Button("Pause", pause.transform, pauseMode.PauseModeButton);
        pauseButton.gameObject.AddComponent<Image>();
        var playButton = Button("Play", pause.transform, pauseMode.PauseModeButton);
        pauseButton.gameObject.SetActive(false);
        // Both buttons start inactive, so click Pause or click Play reports not active until
        // something activates them.
        playButton.gameObject.SetActive(false);
        Add<PauseMode>(pause, "PauseImg", new Sprite { name = "Pause" }, "PlayButton", playButton.gameObject, "PauseButton", pauseButton.gameObject, "SettingsButton", settingsButton.gameObject);

        var flash = Ui("Flash", canvas);
        Add<FlashScreen>(flash, "_anim", flash.AddComponent<Animator>());
        // The score popup prefab sits under the inactive root; the live ScorePopups object holds a
        // reference to it.
        var popup = Ui("ScorePopup", prefabs);
        var popups = Ui("ScorePopups", canvas);
        Add<AddScoreDisplay>(popups, "_uiPrefab", Popup(popup, popup.AddComponent<TextMeshProUGUI>(), "_textMeshUI"));

        // Go rather than Ui, so Effects has a plain Transform under the canvas.
        var effects = Go("Effects", canvas);
        Add<ParticlesOnCollect>(effects, "_particles", Particles("CollectSparkle", effects.transform));
        Add<ParticlesOnCollectMoney>(effects, "_particles", Particles("Coins", effects.transform), "_rewardedVideosParticles", Particles("CoinRain", effects.transform));
        Add<ParticlesOnFinish>(effects, "_particles", Particles("Fireworks", effects.transform));
    }

    static void Menu(Transform canvas, string name, List<string> cohorts)
    {
        var go = Ui(name, canvas);
        // Both menus are given a GameCountMaxBeforeRV of 2 and a LastGain text.
        var menu = Add<IncrementalMenu>(go, "GameCountMaxBeforeRV", 2, "LastGainText", Text("LastGain", go.transform));
        Add<ActivateOnCohort>(go, "Activate", true, "CohortsNames", cohorts);
        // Each row returns an UpgradeUIInfos that is assigned by field name, because Row builds it
        // after the menu exists.
        EngineHost.SetField(menu, "Power", Row(go.transform, "Power", menu.BuyPower));
        EngineHost.SetField(menu, "Size", Row(go.transform, "Size", menu.BuySize));
        EngineHost.SetField(menu, "OfflineEarnings", Row(go.transform, "OfflineEarnings", menu.BuyOfflineEarnings));
        EngineHost.SetField(menu, "Marketing", Row(go.transform, "Marketing", menu.BuyMarketing));
    }

    /// <summary>
    /// Each row has its buy button as the parent, with a disabled VideoIcon image and Cost and
    /// Level texts as children.
    /// </summary>
    static UpgradeUIInfos Row(Transform menu, string name, UnityAction buy)
    {
        var button = Button(name, menu, buy);
        var video = Ui("VideoIcon", button.transform).AddComponent<Image>();
        video.enabled = false;
        return new UpgradeUIInfos { Button = button, CostText = Text("Cost", button.transform), LevelText = Text("Level", button.transform), RVImg = video };
    }

    /// <summary>
    /// Sets the animator's clipLength and clipEndEvent, then adds WorldScore with the text under
    /// the given field name and yellow as _rareColor.
    /// </summary>
    static WorldScore Popup(GameObject go, TMP_Text text, string field)
    {
        var anim = go.AddComponent<Animator>();
        anim.clipLength = 1;
        anim.clipEndEvent = "Finish";
        return Add<WorldScore>(go, field, text, "_anim", anim, "_rareColor", Color.yellow);
    }

    /// <summary>
    /// Builds a hidden panel with a text. The UIElement it returns finds the CanvasGroup that Panel
    /// adds.
    /// </summary>
    static UIElement Message(string name, Transform parent, string text)
    {
        var panel = Panel(name, parent, false);
        Text("Message", panel.transform, text);
        return panel.AddComponent<UIElement>();
    }

    static GameObject Panel(string name, Transform parent, bool shown)
    {
        var panel = Ui(name, parent);
        // Alpha 0 is what Program's Shown and Describe treat as hidden.
        panel.AddComponent<CanvasGroup>().alpha = shown ? 1 : 0;
        return panel;
    }

    static LevelInfos Level(ETerrainType type, Color fog)
    {
        // Each level has three terrains and a sky material named after its type, such as
        // MedievalSky.
        var info = ScriptableObject.CreateInstance<LevelInfos>();
        info.Type = type;
        info.FogColor = fog;
        info.Skybox = Mat(type + "Sky", fog);
        info.LevelTerrains = 3;
        return info;
    }

    static DestructibleProfile Profile(string name, int hp, double score, float boost, EBoostType type)
    {
        var profile = ScriptableObject.CreateInstance<DestructibleProfile>();
        profile.name = name;
        profile.HP = hp;
        profile.Score = score;
        profile.BoostModifier = boost;
        profile.BoostType = type;
        return profile;
    }

    /// <summary>
    /// Parents with worldPositionStays false, then sets the local position; a null parent leaves
    /// the object at the scene root.
    /// </summary>
    static GameObject Go(string name, Transform parent, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // The RectTransform is given at creation, so UI objects never carry a plain Transform.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Reuses an existing T on the object, so calling Add again only sets more fields.
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Expects name and value pairs: entries 0 and 1, then 2 and 3, and so on.
        for (int i = 0; i < fields.Length; i += 2)
            EngineHost.SetField(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        // The default is the empty string, and Describe prints no empty text.
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        // A null action leaves the button without a listener, so the caller can bind one later.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Go(name, parent).AddComponent<ParticleSystem>();
    }

    static Material Mat(string name, Color color)
    {
        // Every material uses the Standard shader, with the name and colour set.
        return new Material(Shader.Find("Standard")) { name = name, color = color };
    }
}
