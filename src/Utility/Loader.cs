/*
 * Runs full-screen color fades drawn with IMGUI, either to swap scenes or to run callbacks while
 * the screen is covered. A request sets state to 1, resets alpha and points Process at Permute for
 * scenes or Dim for callbacks. Each call to Process draws one frame and raises alpha until it
 * reaches 1, does the work, then with state -1 lowers alpha to 0 and clears Process. Initialize
 * must run before any request because it creates the lists. Process issues GUI draw calls, which
 * Unity only accepts during OnGUI, and new requests are ignored while a fade runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utility
{
    public class Loader
    {
        /// <summary>
        /// Holds the names waiting to load and the async operations of the additive ones.
        /// </summary>
        private struct StageData
        {
            public List<string> names;
            public List<AsyncOperation> asyncOperations;
            public void Initialize()
            {
                names = new List<string>();
                asyncOperations = new List<AsyncOperation>();
            }
            public void Reset()
            {
                asyncOperations.Clear();
                names.Clear();
            }
        }
        /// <summary>
        /// hide times the uncovering half and display the covering half.
        /// </summary>
        private struct Duration
        {
            public float hide;
            public float display;
        }

        #region Fields
        /// <summary>
        /// 1 while covering, -1 while uncovering and 0 after Initialize; it is also the sign of
        /// each alpha step.
        /// </summary>
        private int state;
        private float alpha;
        private bool fading;

        private Color color = Color.black;
        private Texture2D texture;
        private List<System.Action> instructions;

        private StageData nextStage;
        private Duration length;
        #endregion

        #region Properties
        public System.Action Process { get; private set; }
        #endregion
        private void ComputeStage()
        {
            // The first name replaces the loaded scenes in single mode; the rest load additively
            // and asynchronously, and their operations are kept for polling.
            for (int i = 0; i < nextStage.names.Count; i++)
            {
                if (i < 1)
                {
                    SceneManager.LoadScene(nextStage.names[i]);
                }
                else
                {
                    nextStage.asyncOperations.Add(SceneManager.LoadSceneAsync(nextStage.names[i], LoadSceneMode.Additive));
                }
            }

            // With the names cleared, later calls made while the screen stays covered only poll
            // the operations.
            nextStage.names.Clear();

            // With no additive loads, or all of them done, the fade reverses. Otherwise state and
            // alpha stay at 1, so each frame calls this again until every operation is done.
            if ((nextStage.asyncOperations.Count < 1) || !nextStage.asyncOperations.Any(operation => operation.isDone == false))
                state = -1;
        }
        private void Permute()
        {
            if (fading)
            {
                float duration = state > 0 ? length.display : length.hide;

                // Only alpha is changed, keeping the current GUI tint.
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);

                // One 1x1 texture is built on the first GUI call and repainted on every call.
                if (texture == null) texture = new Texture2D(1, 1);
                Texture2D tex = texture;
                tex.SetPixel(0, 0, color);
                tex.Apply();
                // The lowest depth draws the overlay above other GUI.
                GUI.depth = -int.MaxValue;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);

                // Each frame moves alpha by unscaled elapsed time over the phase length, ignoring
                // Time.timeScale; a 0.5 s phase at 0.016 s per frame steps by 0.032, about 16
                // frames.
                alpha = Mathf.Clamp01(alpha + (Time.unscaledDeltaTime / duration) * state);
                if ((alpha >= 1) && (state > 0))
                {
                    ComputeStage();
                }
                else if ((alpha <= 0) && (state < 0))
                {
                    Process = null;
                }

                // Once Process is cleared, fading turns false and new requests are accepted.
                fading = Process != null;
            }
        }
        private void LoadScenes(Color color, float fadeOutLength, float fadeInLength)
        {
            // A request made while a fade is running is ignored, scenes included.
            if (!fading)
            {
                state = 1;
                alpha = 0f;
                fading = true;
                this.color = color;
                // Any queued callbacks are dropped, so a scene switch runs none of them.
                instructions.Clear();
                length.hide = fadeInLength;
                length.display = fadeOutLength;
                Process = Permute;
            }
        }
        private void TriggerActions()
        {
            // Callbacks run in the order they were queued, and the list is then cleared so each
            // runs once.
            foreach (System.Action item in instructions)
            {
                item.Invoke();
            }
            instructions.Clear();
            // Reverses the fade in the same frame the callbacks run.
            state = -1;
        }
        /// <summary>
        /// Draws and steps like Permute, but reaching full cover runs the queued callbacks instead
        /// of loading scenes.
        /// </summary>
        private void Dim()
        {
            if (fading)
            {
                float duration = state > 0 ? length.display : length.hide;

                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);

                if (texture == null) texture = new Texture2D(1, 1);
                Texture2D tex = texture;
                tex.SetPixel(0, 0, color);
                tex.Apply();
                GUI.depth = -int.MaxValue;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex);

                alpha = Mathf.Clamp01(alpha + (Time.unscaledDeltaTime / duration) * state);
                if ((alpha >= 1) && (state > 0))
                {
                    TriggerActions();
                }
                else if ((alpha <= 0) && (state < 0))
                {
                    Process = null;
                }

                fading = Process != null;
            }
        }

        #region PublicMethods
        /// <summary>
        /// Sets state to idle, alpha and both lengths to 0, and the color to black.
        /// </summary>
        public void Initialize()
        {
            state = 0;
            alpha = 0;
            length.hide = 0;
            length.display = 0;
            instructions = new List<System.Action>();
            nextStage.Initialize();
            color = Color.black;
            fading = false;
        }

        public void SwitchStage(Color color, float duration, int nextStage)
        {
            // Single-duration overloads split the time evenly: 1 s gives 0.5 s to cover and 0.5 s
            // to uncover.
            SwitchStage(color, duration * 0.5f, duration * 0.5f, nextStage);
        }
        public void SwitchStage(Color color, float fadeOutLength, float fadeInLength, int nextStage)
        {
            // A build index becomes a scene name taken from the file name of its path, without
            // extension.
            SwitchStage(color, fadeOutLength, fadeInLength, System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(nextStage)));
        }
        public void SwitchStage(Color color, float duration, string nextStage)
        {
            SwitchStage(color, duration * 0.5f, duration * 0.5f, nextStage);
        }
        public void SwitchStage(Color color, float fadeOutLength, float fadeInLength, string nextStage)
        {
            // A fade under way keeps the scenes it was given.
            if (fading) return;
            this.nextStage.Reset();
            this.nextStage.names.Add(nextStage);
            LoadScenes(color, fadeOutLength, fadeInLength);
        }
        public void SwitchStage(Color color, float duration, params int[] scenes)
        {
            SwitchStage(color, duration * 0.5f, duration * 0.5f, scenes);
        }
        /// <summary>
        /// An empty list still runs a full fade; ComputeStage then loads nothing and reverses at
        /// once.
        /// </summary>
        public void SwitchStage(Color color, float fadeOutLength, float fadeInLength, params int[] scenes)
        {
            if (fading) return;
            nextStage.Reset();
            foreach (int item in scenes)
            {
                nextStage.names.Add(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(item)));
            }
            LoadScenes(color, fadeOutLength, fadeInLength);
        }
        public void SwitchStage(Color color, float duration, params string[] scenes)
        {
            SwitchStage(color, duration * 0.5f, duration * 0.5f, scenes);
        }
        public void SwitchStage(Color color, float fadeOutLength, float fadeInLength, params string[] scenes)
        {
            if (fading) return;
            nextStage.Reset();
            foreach (string item in scenes)
            {
                nextStage.names.Add(item);
            }
            LoadScenes(color, fadeOutLength, fadeInLength);
        }

        public void Fade(System.Action action, float duration, Color? color = null)
        {
            Fade(action, duration * 0.5f, duration * 0.5f, color);
        }
        public void Fade(System.Action action, float fadeOutLength, float fadeInLength, Color? color = null)
        {
            if (!fading)
            {
                state = 1;
                alpha = 0f;
                fading = true;
                instructions.Add(action);
                length.hide = fadeInLength;
                length.display = fadeOutLength;
                // A null color falls back to black.
                this.color = color.HasValue ? color.Value : Color.black;
                nextStage.Reset();
                Process = Dim;
            }
        }
        public void Fade(float duration, params System.Action[] directives)
        {
            Fade(duration * 0.5f, duration * 0.5f, directives);
        }
        /// <summary>
        /// This overload keeps the color set by the previous request.
        /// </summary>
        public void Fade(float fadeOutLength, float fadeInLength, params System.Action[] directives)
        {
            if (!fading)
            {
                state = 1;
                alpha = 0f;
                fading = true;
                length.hide = fadeInLength;
                length.display = fadeOutLength;
                foreach (System.Action item in directives)
                {
                    instructions.Add(item);
                }
                nextStage.Reset();
                Process = Dim;
            }
        }
        public void Fade(Color color, float duration, params System.Action[] directives)
        {
            Fade(color, duration * 0.5f, duration * 0.5f, directives);
        }
        public void Fade(Color color, float fadeOutLength, float fadeInLength, params System.Action[] directives)
        {
            if (!fading)
            {
                state = 1;
                alpha = 0f;
                fading = true;
                length.hide = fadeInLength;
                length.display = fadeOutLength;
                this.color = color;
                foreach (System.Action item in directives)
                {
                    instructions.Add(item);
                }
                nextStage.Reset();
                Process = Dim;
            }
        }
        #endregion
    }
}
