/*
 * A breakable prop that shatters into physics shards when the player hits it with enough power,
 * and turns solid when the player is too weak. Awake records each child rigidbody's rest pose; Die
 * awards score through the base class, Split frees the shards with an explosion force, and 2.5
 * seconds later DestroyParts hides the pieces and the object. Reset cancels that timer, puts
 * shards back scaled by the parent's scale and re-arms the root trigger colliders. SetColor swaps
 * materials for tinted copies while HP exceeds the player's power.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class DestructibleObject : DestructibleElement
{
    [HideInInspector] public TerrainLevel Parent;
    /// <summary>
    /// Parallel lists shared by every instance: the tinted copy of _baseMats[i] is _redMats[i], so
    /// each base material is copied once.
    /// </summary>
    static private List<Material> _baseMats = new List<Material>();
    static private List<Material> _redMats = new List<Material>();

    private Collider[] _colliders;
    public ParticleSystem particles;

    public ParticleSystem ExplosionFX;

    private Collider[] _childColliders;
    private Rigidbody[] _childRB;
    /// <summary>
    /// Rest poses indexed like _childRB, captured in Awake before any physics moves the shards.
    /// </summary>
    private Vector3[] _shardPositions;
    private Quaternion[] _shardRotations;
    private bool _red = false;
    private Tweener[] _tweens;
    public bool IsReset = true;
    /// <summary>
    /// False from DestroyPartsAfterDelay until DestroyParts has run, meaning the shards are still
    /// loose.
    /// </summary>
    private bool _endPhysic = true;

    private void Awake()
    {
        if (_colliders == null)
        {
            _colliders = GetComponents<Collider>();
        }
        _childColliders = GetComponentsInChildren<Collider>(true);
        _childRB = GetComponentsInChildren<Rigidbody>(true);
        _shardPositions = new Vector3[_childRB.Length];
        _shardRotations = new Quaternion[_childRB.Length];
        for (int i = 0; i < _childRB.Length; ++i)
        {
            _shardPositions[i] = _childRB[i].transform.localPosition;
            _shardRotations[i] = _childRB[i].transform.rotation;
        }
        _tweens = new Tweener[_childColliders.Length];
    }

    private Material SetNewMat(Material material)
    {
        // A hit returns the cached copy; otherwise a copy tinted with the obstacle colour is made
        // and stored at the same index in both lists.
        int index = _baseMats.FindIndex(x => x.Equals(material));
        if (index >= 0)
        {
            return _redMats[index];
        }
        else
        {
            Material redMat = new Material(material);
            redMat.color = TerrainManager.Instance.ObstacleColor;
            redMat.name = "GREY" + redMat.name;
            _redMats.Add(redMat);
            _baseMats.Add(material);

            return redMat;
        }

    }

    private Material SetOldMat(Material material)
    {
        // Reverse lookup; a material that is not a tinted copy is returned unchanged.
        int index = _redMats.FindIndex(x => x.Equals(material));
        if (index >= 0)
            return _baseMats[index];

        return material;
    }

    public void SetColor()
    {
        // _red makes both branches one-way, so materials are swapped only when the comparison with
        // current power changes.
        if (HP > PlayerStats.Instance.GetCurrentPower() && !_red)
        {
            _red = true;
            var rds = GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < rds.Length; i++)
            {
                Material[] newMats = new Material[rds[i].sharedMaterials.Length];
                for (int k = 0; k < rds[i].sharedMaterials.Length; k++)
                {
                    newMats[k] = SetNewMat(rds[i].sharedMaterials[k]);
                }
                rds[i].sharedMaterials = newMats;
                rds[i].sharedMaterial = SetNewMat(rds[i].sharedMaterial);
            }
        }
        else if (_red && HP <= PlayerStats.Instance.GetCurrentPower())
        {
            var rds = GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < rds.Length; i++)
            {

                Material[] newMats = new Material[rds[i].sharedMaterials.Length];
                for (int k = 0; k < rds[i].sharedMaterials.Length; k++)
                {
                    newMats[k] = SetOldMat(rds[i].sharedMaterials[k]);
                }
                rds[i].sharedMaterials = newMats;
                rds[i].sharedMaterial = SetOldMat(rds[i].sharedMaterial);
            }
            _red = false;
        }
    }

    IEnumerator PutColor()
    {
        // Two end-of-frame waits before SetColor reads HP and power.
        for (int i = 0; i < 2; ++i)
            yield return new WaitForEndOfFrame();

        SetColor();
    }

    /// <summary>
    /// HP rises by half the profile value per terrain index: profile HP 100 at index 2 gives 200.
    /// With no profile it is int.MaxValue, so the object always counts as too strong.
    /// </summary>
    public override int HP { get { return Profile == null ? int.MaxValue : (int)(Profile.HP * (1f + 0.5f * Parent.TerrainIndex)); } }

    public void Reset()
    {
        CancelInvoke("DestroyParts");
        gameObject.SetActive(true);
        // Null only before Awake has run.
        if (_childRB != null)
        {
            for (int i = 0; i < _childColliders.Length; i++)
            {
                _childColliders[i].enabled = false;
                // A live tween means the shard was shrinking, so its scale is set back to one.
                if (_tweens[i] != null)
                {
                    _tweens[i].Kill();
                    _childColliders[i].transform.localScale = Vector3.one;
                }
            }
            for (int i = 0; i < _colliders.Length; i++)
            {
                _colliders[i].enabled = true;
                _colliders[i].isTrigger = true;
            }

            Vector3 scale = GetParentScale();
            for (int i = 0; i < _childRB.Length; i++)
            {
                // Stored positions were taken at the parent's scale at Awake and are multiplied by
                // the current one.
                _childRB[i].transform.localPosition = new Vector3(_shardPositions[i].x * scale.x, _shardPositions[i].y * scale.y, _shardPositions[i].z * scale.z);
                // When Reset comes before the delayed DestroyParts, which CancelInvoke has just
                // dropped, the shard restore it would have done happens here.
                if (!_endPhysic)
                {
                    _childRB[i].isKinematic = true;
                    _childRB[i].transform.rotation = _shardRotations[i];
                    _childRB[i].gameObject.SetActive(true);
                    _childRB[i].transform.localScale = Vector3.one;
                }

            }
        }
        IsReset = true;
    }

    private Vector3 GetParentScale()
    {
        if (Parent != null)
            return Parent.transform.localScale;
        return Vector3.one;
    }

    private void Split()
    {
        // GetComponentsInChildren includes this object's own colliders, so the root loop below
        // must come last to leave them disabled.
        for (int i = 0; i < _childColliders.Length; i++)
        {
            _childColliders[i].isTrigger = false;
            _childColliders[i].enabled = true;
        }
        for (int i = 0; i < _childRB.Length; i++)
        {
            _childRB[i].isKinematic = false;
            // The explosion radius grows with the parent's Size, 100 units per unit of size.
            _childRB[i].AddExplosionForce(Random.Range(900f, 1100f), transform.position, 100 * Parent.Size);
        }
        for (int i = 0; i < _colliders.Length; i++)
        {
            _colliders[i].enabled = false;
        }
        IsReset = false;
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {

            if (Profile != null && HP <= PlayerStats.Instance.GetCurrentPower())
            {
                Die();
            }
            else
            {
                // Too weak: only active child colliders turn solid, so the player bumps into the
                // object instead of passing through.
                Collider[] cols = GetComponentsInChildren<Collider>();
                for (int i = 0; i < cols.Length; i++)
                {
                    cols[i].isTrigger = false;
                }
            }
        }
    }

    public void Die()
    {
        OnDestroyedByPlayer();
        Split();
        if (particles != null)
        {
            particles.Play(true);
        }
        DestroyPartsAfterDelay(2.5f);
    }

    private void DestroyPartsAfterDelay(float delay)
    {
        _endPhysic = false;
        Invoke("DestroyParts", delay);

        for (int i = 0; i < _childColliders.Length; i++)
        {
            // The root's own collider is skipped so the whole object is not shrunk; shards reach
            // 0.1 scale at 2 seconds, before the 2.5 second hide.
            if (_childColliders[i].gameObject != this.gameObject)
                _tweens[i] = _childColliders[i].transform.DOScale(0.1f, 2.0f);
        }
    }

    private void DestroyParts()
    {
        for (int i = 0; i < _childColliders.Length; i++)
        {
            if (_childColliders[i].gameObject != this.gameObject)
            {
                _childColliders[i].enabled = false;
                _childColliders[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < _childRB.Length; i++)
        {
            _childRB[i].isKinematic = true;
            // Shards go back to kinematic, rest rotation and full scale so the next Reset only
            // needs to restore positions.
            _childRB[i].transform.rotation = _shardRotations[i];
            _childRB[i].gameObject.SetActive(true);
            _childRB[i].transform.localScale = Vector3.one;
        }

        gameObject.SetActive(false);
        _endPhysic = true;
    }
}
