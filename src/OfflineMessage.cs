/*
 * Credits money earned while the game was closed or paused. On enable and on resume it measures
 * the hours since the saved timestamp and adds the offline rate times those hours to a stored
 * pending gain. The panel is shown while that gain is positive, and the player collects it either
 * normally or doubled after a rewarded video.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OfflineMessage : UIElement
{
    private PersistentVariable<string> LastDate = new PersistentVariable<string>("lastDate", string.Empty);
    private PersistentVariable<double> OfflineGain = new PersistentVariable<double>("offlineGain", 0f);

    [SerializeField]
    private TextMeshProUGUI _gainText;

    private Coroutine _rewardedVideoCoroutine;

    private bool _rv;

    private void OnEnable()
    {
        CheckGains();
    }

    private void OnApplicationPause(bool pause)
    {
        if(!pause)
        {
            CheckGains();
        }
    }

    private void CheckGains()
    {
        if (LastDate.Value.Equals(string.Empty))
        {
            // First run: store now, so elapsed time is zero and nothing is earned.
            LastDate.Value = DateTime.Now.ToBinary().ToString();
        }

        long temp = Convert.ToInt64(LastDate.Value);
        DateTime oldDate = DateTime.FromBinary(temp);
        // The timestamp is saved as DateTime.ToBinary text and read back with FromBinary.
        double TimeInHours = (DateTime.Now.Subtract(oldDate)).TotalHours;
        double addOnValue;

        // Absences under 0.1 hours (six minutes) earn nothing, and the timestamp is still reset
        // below, so those minutes never count. Example: at 100 per hour, 2 hours away gives 200,
        // capped at 3.8 times the power cost (3800 at power level 0), so 200 is added.
        if (TimeInHours >= 0.1)
        {
            addOnValue = PlayerStats.Instance.GetOfflineGains() * TimeInHours;
            OfflineGain.Value += Math.Min(addOnValue, PlayerStats.Instance.GetPowerCost() * 3.8f);
        }

        LastDate.Value = DateTime.Now.ToBinary().ToString();
        _gainText.text = "$" + OfflineGain.Value.ToShortString();

        if (OfflineGain.Value > 0)
        {
            Show();
        }
        else
        {
            Hide();
        }

        if (_rewardedVideoCoroutine == null)
        {
            // The field is never cleared, so this polling runs at most once in the component's
            // lifetime.
            _rewardedVideoCoroutine = StartCoroutine(CheckRewardedVideo());
        }
    }

    /// <summary>
    /// Polls every 0.2 seconds until a rewarded video is ready, then raises a single availability
    /// event.
    /// </summary>
    private IEnumerator CheckRewardedVideo()
    {
        while (!VoodooSauce.IsRewardedVideoAvailable())
        {
            yield return new WaitForSeconds(0.2f);
        }

        Events.Instance.Raise(new OnRewardedVideoAvailableEvent());
    }

    public void CollectMoney()
    {
        Events.Instance.Raise(new OnCollectMoneyEvent { IsRewardedVideo = false });
        PlayerStats.Instance.Money += OfflineGain.Value;
        OfflineGain.Value = 0;

        Hide();
    }

    public void DoubleCollectMoney()
    {
        if (VoodooSauce.IsRewardedVideoAvailable())
        {
            VoodooSauce.ShowRewardedVideo(OnShowedRewardedVideo);
        }
    }

    private void OnShowedRewardedVideo(bool result)
    {
        if (result)
        {
            Events.Instance.Raise(new OnCollectMoneyEvent { IsRewardedVideo = true });
            PlayerStats.Instance.Money += OfflineGain.Value * 2;
            OfflineGain.Value = 0;

            Hide();
        }
        else
        {
            // If video is not compeleted, repop button
            Events.Instance.Raise(new OnRewardedVideoAvailableEvent());
        }
    }
}
