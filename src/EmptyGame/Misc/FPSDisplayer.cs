/*
 * Shows a smoothed frame time and frame rate as a label in the lower right corner of the screen.
 * Update feeds a running average that OnGUI reads on each GUI pass.
 */
using UnityEngine;

namespace EmptyGame.Misc
{
    public class FPSDisplayer : MonoBehaviour
    {
        float deltaTime = 0.0f;

        void Update()
        {
            // Exponential moving average: each frame moves the average 10% toward the new delta,
            // so an average of 0.016 and a 0.026 frame give 0.017.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(w * -0.02f, h * 0.96f, w, h * 0.02f);
            style.alignment = TextAnchor.LowerRight;
            style.fontSize = h * 2 / 100;
            style.normal.textColor = Color.white;

            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
