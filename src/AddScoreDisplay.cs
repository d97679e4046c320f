/*
 * Turns score-spawn events into on-screen score labels. It projects each event's world position to
 * screen space and takes a label from a pool that OnEnable fills with 40 instances. The label is
 * parented under this object, placed at a clamped screen point and then asked to display the
 * event.
 */
using UnityEngine;

public class AddScoreDisplay : MonoBehaviour {

    [SerializeField]
    WorldScore _uiPrefab;

    Pooling<WorldScore> _scorePool = new Pooling<WorldScore>();
    Camera _camera;

    void OnEnable()
    {
        _camera = Camera.main;
        _scorePool.AddToPool(40, _uiPrefab);
        Events.Instance.AddListener<OnScoreSpawnEvent>(HandleOnScoreSpawn);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnScoreSpawnEvent>(HandleOnScoreSpawn);

    }

    void HandleOnScoreSpawn(OnScoreSpawnEvent e)
    {
        Vector3 screenPos = _camera.WorldToScreenPoint(e.Position);
        WorldScore worldScore = _scorePool.Use(screenPos, Quaternion.identity);
        // If Use returns null, no label is shown for this event.
        if (worldScore != null)
        {
            // The label is given its pool so it can hand itself back later.
            worldScore.Pool = _scorePool;
            RectTransform trans = worldScore.GetComponent<RectTransform>();
            // Parenting comes first with worldPositionStays false, and the screen position is set
            // afterwards.
            trans.SetParent(transform, false);
            trans.position = ClampToMiddleOfScreen(screenPos);
            worldScore.Display(e);
        }
    }

    Vector3 ClampToMiddleOfScreen(Vector3 screenPoint)
    {
        Vector3 pos = screenPoint;
        // The sums use integer division, so minx is three eighths of the width. For example, a
        // width of 800 gives 800 - 500 = 300, and x is then clamped to the range 300 to 500.
        float minx = Screen.width - ((Screen.width*5) / 8);
        float miny = Screen.height - (Screen.height * 5 / 8);
        if (pos.x > Screen.width - minx)
        {
            pos.x = Screen.width - minx;
        }
        else if (pos.x < minx)
        {
            pos.x = minx;
        }

        if (pos.y > Screen.height - miny)
        {
            pos.y = Screen.height - miny;
        }
        else if (pos.y < miny)
        {
            pos.y = miny;
        }
        // Depth is dropped because the label lives on the UI plane.
        pos.z = 0;
        return pos;
    }
}
