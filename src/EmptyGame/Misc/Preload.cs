/*
 * Waits for the end of the frame, then switches to build scene 1 only if this is the sole loaded
 * scene. When loaded additively, it switches nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EmptyGame.Misc
{
    public class Preload : MonoBehaviour
    {
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            if (SceneManager.sceneCount == 1)
            {
                SceneManager.LoadScene(1);
            }
        }
    }
}
