/*
 * Pooled floating score label. Display writes "+" and the short form of the gain to whichever text
 * component is assigned, in the rare color or white. Reset rebinds the animator and unparents a UI
 * label. Finish returns the label to the pool stored in Pool.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Manage the +(amount) and effects above the enemies </summary>
public class WorldScore : MonoBehaviour, IPoolable
{
    #region Variables

    [SerializeField]
    private TextMeshPro _textMesh;
    [SerializeField]
    private TextMeshProUGUI _textMeshUI;
    [SerializeField]
    private Animator _anim;

    [SerializeField]
    private Color _rareColor;

    /// <summary>
    /// The spawner must set this before Finish runs, because Finish calls ThrowBack on it.
    /// </summary>
    public Pooling<WorldScore> Pool;

    #endregion

    #region Methods

    internal void Display(OnScoreSpawnEvent e)
    {
        if (_textMesh != null)
        {
            _textMesh.text = "+" + e.ScoreGained.ToShortString();
            _textMesh.color = e.Quality == EQuality.Rare ? _rareColor : Color.white;
        }

        if (_textMeshUI != null)
        {
            _textMeshUI.text = "+" + e.ScoreGained.ToShortString();
            _textMeshUI.color = e.Quality == EQuality.Rare ? _rareColor : Color.white;
        }
    }

    public void Reset()
    {
        // Rebind resets the animator so that its animation restarts from the beginning when the
        // label is reused.
        _anim.Rebind();

        if(_textMeshUI != null)
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.SetParent(null, false);
        }
    }

    public void Finish()
    {
        Pool.ThrowBack(this);
    }

    #endregion
}
