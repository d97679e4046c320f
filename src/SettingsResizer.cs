/*
 * Keeps the fog range and the camera's far clip plane in step with a level counter and the
 * player's size. The level is set to 0 on enable and on reset. It rises by one on each terrain
 * removal, but only while the player is alive. Every change calls UpdateSettings, which tweens fog
 * start, fog end and the far clip plane to new targets over half a second.
 */
using DG.Tweening;
using UnityEngine;

public class SettingsResizer : MonoBehaviour
{
    [SerializeField]
    private float _baseFogDensity = 0.0032f;
    [SerializeField]
    private float _fogDensityPerLevel = 0.00025f;

    private int _level = 0;

    [SerializeField]
    private float _baseCameraDistance;
    [SerializeField]
    private float _cameraDistancePerLevel;
    [SerializeField]
    private float _cameraPerSize;

    private Camera _cam;

    private void OnEnable()
    {
        _cam = Camera.main;

        _level = 0;

        UpdateSettings();
       
        Events.Instance.AddListener<OnTerrainRemoveEvent>(HandleOnTerrainRemove);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnTerrainRemoveEvent>(HandleOnTerrainRemove);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }

    private void HandleOnResetGame(OnResetGameEvent e)
    {
        _level = 0;
        UpdateSettings();
    }

    private void HandleOnTerrainRemove(OnTerrainRemoveEvent e)
    {
        if (MonoSingleton<Player>.Instance.Alive)
        {
            _level++;
            UpdateSettings();
        }
    }

    private void UpdateSettings()
    {

        // For example, a base of 100, 20 per level at level 2, and 5 per size at size 4 give 100 +
        // 40 + 20 = 160.
        float distance = _baseCameraDistance + _cameraDistancePerLevel * _level + _cameraPerSize * MonoSingleton<PlayerStats>.Instance.GetCurrentSize();

        float aimedEndDistance = distance;
        // Fog starts one level step per level before the end, or half a step at level 0. With the
        // numbers above, the start is 160 - 40 = 120. At level 0 with size 4 it is 120 - 10 = 110.
        float aimedStartDistance = distance - _cameraDistancePerLevel * (_level > 0 ? _level : 0.5f);

        DOTween.To(
                getter: () => RenderSettings.fogEndDistance,
                setter: x => RenderSettings.fogEndDistance = x,
                endValue: aimedEndDistance,
                duration: 0.5f
            );

        DOTween.To(
                getter: () => RenderSettings.fogStartDistance,
                setter: x => RenderSettings.fogStartDistance = x,
                endValue: aimedStartDistance,
                duration: 0.5f
            );

        // The far clip plane is tweened to the same value as the fog end distance.
        DOTween.To(
                  getter: () => _cam.farClipPlane,
                  setter: x => _cam.farClipPlane = x,
                  endValue: distance,
                  duration: 0.5f
                );
    }
}
