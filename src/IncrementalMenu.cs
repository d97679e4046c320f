/*
 * Drives the upgrade shop: each row's cost, level and clickability are refreshed from PlayerStats
 * whenever money or an upgrade level changes. Players in the "RewardVideoUpgrade" cohort also get
 * a rewarded-video offer. After enough deaths, one randomly chosen unaffordable row is rebound so
 * its button plays a video and grants the level for free, and launching a game or finishing the
 * video switches every row back to paid mode. Cohort checks read the first name of an
 * ActivateOnCohort component on the same object, so that component must exist with at least one
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IncrementalMenu : MonoBehaviour
{
    public UpgradeUIInfos Power;
    public UpgradeUIInfos OfflineEarnings;
    public UpgradeUIInfos Marketing;
    public UpgradeUIInfos Size;
    public TextMeshProUGUI LastGainText;
    /// <summary>
    /// Deaths needed, in the video cohort, before a row is offered for a rewarded video.
    /// </summary>
    public int GameCountMaxBeforeRV;
    /// <summary>
    /// Deaths counted since the last video offer; zeroed when an offer is made and at Start.
    /// </summary>
    [HideInInspector]
    public int GameCountBuffer;

    private void OnEnable()
    {
        Events.Instance.AddListener<OnMoneyChangeEvent>(HandleOnMoneyChange);
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.AddListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
        Events.Instance.AddListener<OnOfflineEarningsLevelIncreasedEvent>(HandleOnOfflineEarningsLevelIncreased);
        Events.Instance.AddListener<OnMarketingLevelIncreasedEvent>(HandleOnMarketingLevelIncreased);
        Events.Instance.AddListener<OnSizeLevelIncreasedEvent>(HandleOnSizeLevelIncreased);
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        // Refreshes immediately so the rows match the saved state even if no event arrives before
        // the menu is shown.
        UpdateUI();
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnMoneyChangeEvent>(HandleOnMoneyChange);
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.RemoveListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
        Events.Instance.RemoveListener<OnOfflineEarningsLevelIncreasedEvent>(HandleOnOfflineEarningsLevelIncreased);
        Events.Instance.RemoveListener<OnMarketingLevelIncreasedEvent>(HandleOnMarketingLevelIncreased);
        Events.Instance.RemoveListener<OnSizeLevelIncreasedEvent>(HandleOnSizeLevelIncreased);
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
    }

    private void Start()
    {
        // Clears any video mode left on the buttons so each session starts with every row bound to
        // its paid purchase.
        if (transform.GetComponent<ActivateOnCohort>().CohortsNames[0] == "RewardVideoUpgrade")
        {
            GameCountBuffer = 0;

            for (int i = 0; i < 3; i++)
            {
                SwitchRVUpgrade(false, i);
            }

            UpdateUI();
        }
    }

    private void HandleOnSizeLevelIncreased(OnSizeLevelIncreasedEvent e)
    {
        UpdateUI();
    }

    private void HandleOnMarketingLevelIncreased(OnMarketingLevelIncreasedEvent e)
    {
        UpdateUI();
    }

    private void HandleOnOfflineEarningsLevelIncreased(OnOfflineEarningsLevelIncreasedEvent e)
    {
        UpdateUI();
    }

    private void HandleOnPowerLevelIncreased(OnPowerLevelIncreasedEvent e)
    {
        UpdateUI();
    }

    private void HandleOnMoneyChange(OnMoneyChangeEvent e)
    {
        UpdateUI();
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        // In the video cohort a new run withdraws any pending video offer; ResetUI also refreshes,
        // so both branches end with an UpdateUI.
        if (transform.GetComponent<ActivateOnCohort>().CohortsNames[0] == "RewardVideoUpgrade")
        {
            ResetUI();
        }
        else
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Rows whose Button is unassigned are skipped. Clickability follows affordability, except that
    /// a row showing its video image stays clickable, since the video path costs nothing. Level
    /// labels are one-based: saved level 0 shows "1".
    /// </summary>
    private void UpdateUI()
    {
        if (OfflineEarnings.Button != null)
        {
            OfflineEarnings.Button.interactable = PlayerStats.Instance.CanBuyOfflineEarningsLevel();

            if (OfflineEarnings.RVImg != null)
            {
                if (OfflineEarnings.RVImg.enabled)
                    OfflineEarnings.Button.interactable = true;
            }

            OfflineEarnings.CostText.text = "$" + PlayerStats.Instance.GetOfflineEarningsCost().ToShortString();
            OfflineEarnings.LevelText.text = "" + (PlayerStats.Instance.OfflineEarningsLevel+1);
        }

        if (Power.Button != null)
        {
            Power.Button.interactable = PlayerStats.Instance.CanBuyPowerLevel();

            if (Power.RVImg != null)
            {
                if (Power.RVImg.enabled)
                    Power.Button.interactable = true;
            }

            Power.CostText.text = "$" + PlayerStats.Instance.GetPowerCost().ToShortString();
            Power.LevelText.text = "" + (PlayerStats.Instance.PowerLevel+1);
        }

        // Marketing has no video mode, so its button follows affordability only.
        if (Marketing.Button != null)
        {
            Marketing.Button.interactable = PlayerStats.Instance.CanBuyMarketingLevel();
            Marketing.CostText.text = "$" + PlayerStats.Instance.GetMarketingCost().ToShortString();
            Marketing.LevelText.text = "" + (PlayerStats.Instance.MarketingLevel+1);
        }

        if (Size.Button != null)
        {
            Size.Button.interactable = PlayerStats.Instance.CanBuySizeLevel();

            if (Size.RVImg != null)
            {
                if (Size.RVImg.enabled)
                    Size.Button.interactable = true;
            }

            Size.CostText.text = "$" + PlayerStats.Instance.GetSizeCost().ToShortString();
            Size.LevelText.text = "" + (PlayerStats.Instance.SizeLevel+1);
        }
    }

    
    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        // Example with GameCountMaxBeforeRV = 3: deaths one and two reset all rows to paid mode;
        // the third death, if a video is ready, switches one random row and zeroes the counter. If
        // no video is ready the counter keeps climbing, so every later death retries the offer.
        if (transform.GetComponent<ActivateOnCohort>().CohortsNames[0] == "RewardVideoUpgrade")
        {
            // Refreshing first keeps the forced clickability set by SwitchRVUpgrade below from
            // being overwritten.
            UpdateUI();

            GameCountBuffer += 1;

            if (GameCountBuffer >= GameCountMaxBeforeRV)
            {
                if (VoodooSauce.IsRewardedVideoAvailable())
                {
                    SwitchRVUpgrade(true);
                    GameCountBuffer = 0;
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    SwitchRVUpgrade(false, i);
                }
            }
        }

        // Shown for every cohort: the score of the run that just ended.
        LastGainText.text = "+$" + ScoreManager.Instance.CurrentScore.ToShortString();
    }

    /// <summary>
    /// The paid Buy methods change nothing on screen themselves; PlayerStats raises money and level
    /// events that trigger UpdateUI.
    /// </summary>
    public void BuyPower()
    {
        PlayerStats.Instance.BuyPowerLevel();
    }

    public void BuyOfflineEarnings()
    {
        PlayerStats.Instance.BuyOfflineEarningsLevel();
    }

    public void BuyMarketing()
    {
        PlayerStats.Instance.BuyMarketingLevel();
    }

    public void BuySize()
    {
        PlayerStats.Instance.BuySizeLevel();
    }

    /// <summary>
    /// The outcome arrives in the matching callback below, which receives whether the video was
    /// watched.
    /// </summary>
    public void BuyPowerWithRV()
    {
        VoodooSauce.ShowRewardedVideo(PowerCallBack);
    }

    public void BuySizeWithRV()
    {
        VoodooSauce.ShowRewardedVideo(SizeCallBack);
    }

    public void BuyOfflineWithRV()
    {
        VoodooSauce.ShowRewardedVideo(OfflineCallBack);
    }

    /// <summary>
    /// A watched video grants the level through PowerLevelUp, which adds a level without charging
    /// money; either way the rows return to paid mode.
    /// </summary>
    private void PowerCallBack(bool _Looked)
    {
        if(_Looked)
        {
            PlayerStats.Instance.PowerLevelUp();
            ResetUI();
        }

        else
        {
            ResetUI();
        }
            
    }

    private void SizeCallBack(bool _Looked)
    {
        if (_Looked)
        {
            PlayerStats.Instance.SizeLevelUp();
            ResetUI();
        }

        else
        {
            ResetUI();
        }
    }

    private void OfflineCallBack(bool _Looked)
    {
        if (_Looked)
        {
            PlayerStats.Instance.OffLineEarningsLevelUp();
            ResetUI();
        }

        else
        {
            ResetUI();
        }
    }

    /// <summary>
    /// Index mapping: 0 is Power, 1 is Size, 2 is OfflineEarnings. The default -1 picks one at
    /// random with Random.Range(0, 3), whose upper bound is exclusive. Because of the affordability
    /// check below, a random pick can produce no offer at all. Listeners added from code are
    /// cleared before one handler is bound, so repeated switches never stack purchases on a single
    /// click.
    /// </summary>
    private void SwitchRVUpgrade(bool _Value, int _ForceValue = -1)
    {
        int UpgradeToTransform = _ForceValue;

        if (_ForceValue == -1)
        {
            UpgradeToTransform = UnityEngine.Random.Range(0, 3);
        }

        switch (UpgradeToTransform)
        {
            case 0:
                // Only unaffordable rows are switched to video mode; any row is switched back.
                if (!_Value || !PlayerStats.Instance.CanBuyPowerLevel())
                {
                    Power.Button.interactable = true;
                    Power.Button.onClick.RemoveAllListeners();

                    if (_Value)
                    {
                        Power.Button.onClick.AddListener(BuyPowerWithRV);
                    }

                    else
                    {
                        Power.Button.onClick.AddListener(BuyPower);
                    }

                    // Video mode hides the price and shows the video image; paid mode does the
                    // reverse. UpdateUI reads RVImg.enabled to decide forced clickability.
                    Power.CostText.enabled = !_Value;
                    Power.RVImg.enabled = _Value;
                }

                break;
            case 1:
                if (!_Value || !PlayerStats.Instance.CanBuySizeLevel())
                {
                    Size.Button.interactable = true;
                    Size.Button.onClick.RemoveAllListeners();

                    if (_Value)
                    {
                        Size.Button.onClick.AddListener(BuySizeWithRV);
                    }

                    else
                    {
                        Size.Button.onClick.AddListener(BuySize);
                    }
                    Size.CostText.enabled = !_Value;
                    Size.RVImg.enabled = _Value;
                }

                break;
            case 2:
                if (!_Value || !PlayerStats.Instance.CanBuyOfflineEarningsLevel())
                {
                    OfflineEarnings.Button.interactable = true;
                    OfflineEarnings.Button.onClick.RemoveAllListeners();

                    if (_Value)
                    {
                        OfflineEarnings.Button.onClick.AddListener(BuyOfflineWithRV);
                    }

                    else
                    {
                        OfflineEarnings.Button.onClick.AddListener(BuyOfflineEarnings);
                    }


                    OfflineEarnings.CostText.enabled = !_Value;
                    OfflineEarnings.RVImg.enabled = _Value;
                }

                break;
        }   
    }

    /// <summary>
    /// In the video cohort every row returns to paid mode; then costs, levels and clickability are
    /// refreshed for all cohorts.
    /// </summary>
    private void ResetUI()
    {
        if (transform.GetComponent<ActivateOnCohort>().CohortsNames[0] == "RewardVideoUpgrade")
        {
            for (int i = 0; i < 3; i++)
            {
                SwitchRVUpgrade(false, i);
            }
        }
        
        UpdateUI();
    }            
}
