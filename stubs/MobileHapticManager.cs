// Stand-in for the MobileHapticManager haptics plugin.
// A plain stand-in written for this project, not the vendor's code: it logs feedback instead of vibrating.
public class MobileHapticManager
{
    public enum E_FeedBackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Failure,
        Vibrate
    }

    private static MobileHapticManager _instance;

    public static MobileHapticManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MobileHapticManager();
            }
            return _instance;
        }
    }

    public bool EnableVibrations = true;

    public void Vibrate(E_FeedBackType type)
    {
        if (EnableVibrations)
        {
            UnityEngine.Debug.Log("[Haptics] " + type);
        }
    }
}
