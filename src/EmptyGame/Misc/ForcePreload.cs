/*
 * If the current scene has no Preload object, loads build scene 0 additively so that its setup
 * runs alongside this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EmptyGame.Misc
{
    public class ForcePreload : MonoBehaviour
    {
        private void Awake()
        {
            if (FindObjectOfType<Preload>() == null)
            {
                SceneManager.LoadScene(0, LoadSceneMode.Additive);
            }
        }
    }
}
