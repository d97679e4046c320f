/*
 * A person killed on trigger contact: OnEnable records its local pose and marks it alive, Die
 * awards score through the base class and makes the collider solid, and Reset restores the trigger
 * and pose when the pool takes it back.
 */
using UnityEngine;

public class KillablePeople : DestructibleElement, IPoolable
{
    Collider _collider;
    Animator _anim;

    Vector3 _localPos;
    Quaternion _localRot;

    bool _alive;

    void OnEnable()
    {
        if (_collider == null)
            _collider = GetComponent<Collider>();
        if (_anim == null)
            _anim = GetComponent<Animator>();

        _localPos = transform.localPosition;
        _localRot = transform.localRotation;

        _alive = true;


    }
    public void OnTriggerEnter(Collider collision)
    {
        if (_alive && collision.CompareTag("Player"))
        {
            Die();
        }
    }

    void Die()
    {
        OnDestroyedByPlayer();

        _alive = false;
        _collider.isTrigger = false;
    }

    public void Reset()
    {
        _collider.isTrigger = true;
        transform.localPosition = _localPos;
        transform.localRotation = _localRot;
    }
}
