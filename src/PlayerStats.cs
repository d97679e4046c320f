/*
 * Owns the saved upgrade levels and money, prices each upgrade, and applies purchases. A purchase
 * checks and deducts the cost, then a LevelUp method raises the level, fires a level-increased
 * event, triggers feedback for the "UpgradeFeedBack" cohort and sends analytics. Rewarded-video
 * rewards call the LevelUp methods directly, skipping the charge. It also moves and scales its own
 * transform by the size level, reapplying that on size increases and game resets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerStats : MonoSingleton<PlayerStats>
{
    #region Constant
    private const double POWER_BASE_COST = 1000.0f;
    private const double POWER_K_FACTOR = 1.3f;

    private const double OFFLINE_EARNINGS_BASE_COST = 800.0f;
    private const double OFFLINE_EARNINGS_K_FACTOR = 1.28f;

    private const double OFFLINE_GAINS_BASE_GAIN = 100.0f;
    private const double OFFLINE_GAINS_K_FACTOR = 1.3f;

    private const double MARKETING_BASE_COST = 3500.0f;
    private const double MARKETING_K_FACTOR = 1.35f;

    private const double SIZE_BASE_COST = 1000.0f;
    private const double SIZE_K_FACTOR = 1.3f;
    #endregion

    #region A/B Test

    //Class A
    private const double AB_TEST_KIND_POWER_BASE_COST = 1000.0f;
    private const double AB_TEST_KIND_POWER_K_FACTOR = 1.3f;

    //Class B
    private const double AB_TEST_HARD_POWER_BASE_COST = 1000.0f;
    private const double AB_TEST_HARD_POWER_K_FACTOR = 1.38f;

    #endregion

    public const int BASE_PLAYER_POWER = 6;
    public const float SCALE_MODIFIER = 0.2f;

    /// <summary>
    /// Levels and money are held in PersistentVariable instances keyed by these names; every level
    /// starts at 0.
    /// </summary>
    private PersistentVariable<int> PersistentPowerLevel = new PersistentVariable<int>("power", 0);
    private PersistentVariable<int> PersistentOfflineEarningsLevel = new PersistentVariable<int>("offlineEarnings", 0);
    private PersistentVariable<int> PersistentMarketingLevel = new PersistentVariable<int>("marketing", 0);
    private PersistentVariable<int> PersistentSizeLevel = new PersistentVariable<int>("size", 0);
    private PersistentVariable<double> PersistentMoney = new PersistentVariable<double>("money", 0f);

    /// <summary>
    /// Captured in OnEnable, before Start's first UpdatePlayer, and used as the origin for
    /// size-based lifting.
    /// </summary>
    private Vector3 _basePos;

    public int PowerLevel
    {
        get { return PersistentPowerLevel.Value; }
    }

    public int OfflineEarningsLevel
    {
        get { return PersistentOfflineEarningsLevel.Value; }
    }

    public int MarketingLevel
    {
        get { return PersistentMarketingLevel.Value; }
    }

    public int SizeLevel
    {
        get { return PersistentSizeLevel.Value; }
    }

    /// <summary>
    /// The setter raises OnMoneyChangeEvent with the difference: going from 500 to 300 sends -200.
    /// </summary>
    public double Money
    {
        get
        {
            return PersistentMoney.Value;
        }
        set
        {
            var oldValue = PersistentMoney.Value;
            PersistentMoney.Value = value;

            Events.Instance.Raise(new OnMoneyChangeEvent { Value = value - oldValue });
        }
    }

    /// <summary>
    /// Inclusive: a cost equal to the balance is affordable.
    /// </summary>
    public bool CanBuy(double cost)
    {
        return cost <= Money;
    }

    public bool CanBuyPowerLevel()
    {
        return CanBuy(GetPowerCost());
    }

    public bool CanBuyOfflineEarningsLevel()
    {
        return CanBuy(GetOfflineEarningsCost());
    }

    public bool CanBuyMarketingLevel()
    {
        return CanBuy(GetMarketingCost());
    }

    public bool CanBuySizeLevel()
    {
        return CanBuy(GetSizeCost());
    }

    /// <summary>
    /// Deducts through the Money setter, so a successful purchase also raises a money-change event.
    /// </summary>
    public bool Buy(double cost)
    {
        if (CanBuy(cost))
        {
            Money -= cost;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds a level without any charge; BuyPowerLevel calls it only after Buy succeeds.
    /// </summary>
    public void PowerLevelUp()
    {
        PersistentPowerLevel.Value += 1;
        Events.Instance.Raise(new OnPowerLevelIncreasedEvent());

        if (VoodooSauce.GetPlayerCohort() == "UpgradeFeedBack")
        {
            Player.Instance.PowerFeedBack();
        }

        OnBuyUpgrade();
    }

    public void BuyPowerLevel()
    {
        if (Buy(GetPowerCost()))
        {
            PowerLevelUp();
        }
    }

    public void OffLineEarningsLevelUp()
    {
        PersistentOfflineEarningsLevel.Value += 1;
        Events.Instance.Raise(new OnOfflineEarningsLevelIncreasedEvent());

        if (VoodooSauce.GetPlayerCohort() == "UpgradeFeedBack")
        {
            Player.Instance.OfflineFeedBack();
        }

        OnBuyUpgrade();
    }

    public void BuyOfflineEarningsLevel()
    {
        if (Buy(GetOfflineEarningsCost()))
        {
            OffLineEarningsLevelUp();
        }
    }

    /// <summary>
    /// Marketing has no separate LevelUp or cohort feedback, so money is its only way to rise.
    /// </summary>
    public void BuyMarketingLevel()
    {
        if (Buy(GetMarketingCost()))
        {
            PersistentMarketingLevel.Value += 1;
            Events.Instance.Raise(new OnMarketingLevelIncreasedEvent());

            OnBuyUpgrade();
        }
    }

    public void SizeLevelUp()
    {
        PersistentSizeLevel.Value += 1;
        Events.Instance.Raise(new OnSizeLevelIncreasedEvent());

        if (VoodooSauce.GetPlayerCohort() == "UpgradeFeedBack")
        {
            Player.Instance.SizeFeedBack();
        }

        OnBuyUpgrade();
    }

    public void BuySizeLevel()
    {
        if (Buy(GetSizeCost()))
        {
            SizeLevelUp();
        }
    }
    /// <summary>
    /// Every cost is a base times a factor raised to the current level: power at level 2 costs 1000
    /// × 1.3² = 1690, and marketing at level 1 costs 3500 × 1.35 = 4725.
    /// </summary>
    public double GetMarketingCost()
    {
        return MARKETING_BASE_COST * Math.Pow(MARKETING_K_FACTOR, PersistentMarketingLevel.Value);
    }

    public double GetPowerCost()
    {
        return POWER_BASE_COST * Math.Pow(POWER_K_FACTOR, PersistentPowerLevel.Value);
    }

    public double GetSizeCost()
    {
        return SIZE_BASE_COST * Math.Pow(SIZE_K_FACTOR, PersistentSizeLevel.Value);
    }

    public double GetOfflineEarningsCost()
    {
        return OFFLINE_EARNINGS_BASE_COST * Math.Pow(OFFLINE_EARNINGS_K_FACTOR, PersistentOfflineEarningsLevel.Value);
    }

    /// <summary>
    /// Hourly offline income, growing by a factor of 1.3 per offline earnings level: level 3 yields
    /// 100 × 1.3³ ≈ 219.7.
    /// </summary>
    public double GetOfflineGains()
    {
        return OFFLINE_GAINS_BASE_GAIN * Math.Pow(POWER_K_FACTOR, PersistentOfflineEarningsLevel.Value);

    }
    /// <summary>
    /// Listeners are added here and removed in OnDisable, keeping subscriptions tied to the enabled
    /// state.
    /// </summary>
    private void OnEnable()
    {
        _basePos = transform.position;

        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.AddListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
        Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.AddListener<OnSizeLevelIncreasedEvent>(HandleOnSizeLevelIncreased);
    }
    
    private void Start()
    {
        UpdatePlayer();
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.RemoveListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
        Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.RemoveListener<OnSizeLevelIncreasedEvent>(HandleOnSizeLevelIncreased);
    }

    private void HandleOnSizeLevelIncreased(OnSizeLevelIncreasedEvent e)
    {
        UpdatePlayer();
    }

    private void HandleOnResetGame(OnResetGameEvent e)
    {
        UpdatePlayer();
    }

    private void HandleOnLevelFinish(OnLevelFinishEvent e)
    {
        // Vibrates with a medium impact when a level is finished.
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
    }

    private void HandleOnPowerLevelIncreased(OnPowerLevelIncreasedEvent e)
    {
        UpdatePlayer();
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {

    }

    /// <summary>
    /// Size level 3 lifts the transform 1.2 units above the base and scales it to 1.6; negative
    /// levels are clamped to 0. OnPlayerScaleChangedEvent is raised afterward so listeners can
    /// react to the new scale.
    /// </summary>
    private void UpdatePlayer()
    {
        int sizeLevel = 0;
        sizeLevel = Math.Max(0, SizeLevel);

        transform.position = _basePos + Vector3.up * 0.4f * sizeLevel;
        transform.localScale = Vector3.one * (1f + (SCALE_MODIFIER * sizeLevel));

        Events.Instance.Raise(new OnPlayerScaleChangedEvent());
    }

    /// <summary>
    /// Power is the level plus the base of 6, so level 0 gives 6.
    /// </summary>
    public int GetPower()
    {
        return (PowerLevel + BASE_PLAYER_POWER);
    }

    /// <summary>
    /// Never below 6, even if a saved level were negative.
    /// </summary>
    public int GetCurrentPower()
    {
        return Math.Max(BASE_PLAYER_POWER, GetPower());
    }

    /// <summary>
    /// Same floor of 6 as GetCurrentPower, applied to the size level.
    /// </summary>
    public int GetCurrentSize()
    {
        return Math.Max(BASE_PLAYER_POWER, (SizeLevel + BASE_PLAYER_POWER));
    }

    public float GetMarketingMultiplier()
    {
        // Level 5 gives 1.5.
        return (1.0f + ((float)MarketingLevel * 0.1f)); // 0.1 to 10 for 100 upgrades
    }

    /// <summary>
    /// Sends all four current levels under "OnUpgrade" after every level increase, paid or
    /// rewarded.
    /// </summary>
    private void OnBuyUpgrade()
    {
        var dict = new Dictionary<string, object>();
        dict["PowerLevel"] = PowerLevel;
        dict["MarketingLevel"] = MarketingLevel;
        dict["OfflineLevel"] = OfflineEarningsLevel;
        dict["SizeLevel"] = SizeLevel;
        VoodooSauce.TrackCustomEvent("OnUpgrade", dict);
    }
}
