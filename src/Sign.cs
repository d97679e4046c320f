/*
 * A distance marker built from the player's current distance: Start sizes it to twice the player's
 * scale, plays its animation and writes the distance rounded to a whole number, picking the first
 * colour below the best distance and the second otherwise. Any game launch destroys it.
 */
using TMPro;
using UnityEngine;

public class Sign : MonoBehaviour
{

    public TextMeshProUGUI Text;
    public Material SignMat;
    public Color[] SignColor;


    private float PlayerDist;

    void OnEnable()
    {
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        Destroy(gameObject);
    }

    void Start()
    {
        transform.localScale = Player.Instance.gameObject.transform.localScale * 2;
        Debug.Log("Best Distance" + ProgressBar.Instance.BestDistance);
        PlayerDist = Player.Instance.GetDistanceTraveled();
        GetComponent<Animation>().Play();
        // A distance equal to the best takes the second colour.
        if (PlayerDist < ProgressBar.Instance.BestDistance)
        {
            Text.text = Player.Instance.GetDistanceTraveled().ToString("0");
            SignMat.color = SignColor[0];
        }
        else
        {
            Text.text = Player.Instance.GetDistanceTraveled().ToString("0");
            SignMat.color = SignColor[1];
        }

    }
}
