/*
 * Shows and hides a panel by setting its CanvasGroup alpha to 1 or 0, either at once or through a
 * DOTween fade. Each request first kills the stored tween, so an older fade cannot overwrite a
 * newer request. Interactivity and raycast blocking switch at once, before any fade ends. A
 * CanvasGroup must be on the same GameObject.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Panel shown and hidden through its CanvasGroup. The GameObject stays active, so subclasses keep
/// listening while hidden.
/// </summary>
public class UIElement : MonoBehaviour
{
    private Tweener _fade;

    public void Show()
    {
        Show(0, null);
    }

    public void Hide()
    {
        Hide(0, null);
    }

    public void Show(float duration, TweenCallback callback)
    {
        Fade(1, duration, callback);
    }

    public void Hide(float duration, TweenCallback callback)
    {
        Fade(0, duration, callback);
    }

    private void Fade(float alpha, float duration, TweenCallback callback)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (_fade != null)
        {
            _fade.Kill();
        }
        group.interactable = alpha > 0;
        group.blocksRaycasts = alpha > 0;
        if (duration <= 0)
        {
            group.alpha = alpha;
            if (callback != null)
            {
                callback();
            }
            return;
        }
        _fade = group.DOFade(alpha, duration).OnComplete(callback);
    }
}
