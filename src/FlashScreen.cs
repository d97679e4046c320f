/*
 * Lets any code trigger a screen flash without holding a reference. The static Flash raises
 * OnFlashScreenEvent, and each enabled instance responds by setting its animator's "Flash"
 * trigger.
 */
using UnityEngine;

public class FlashScreen : MonoBehaviour {

    [SerializeField]
    Animator _anim;

    void OnEnable()
    {
        Events.Instance.AddListener<OnFlashScreenEvent>(HandleOnFlashScreen);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnFlashScreenEvent>(HandleOnFlashScreen);

    }

    void HandleOnFlashScreen(OnFlashScreenEvent e)
    {
        _anim.SetTrigger("Flash");
    }

    public static void Flash()
    {
        Events.Instance.Raise(new OnFlashScreenEvent());
    }
}
