using UnityEngine;

/// <summary>
/// Blows up nearby destructible objects when the player touches it; it only exists in the
/// ExplosionObject cohort.
/// </summary>
public class ExplosiveObject : MonoBehaviour
{
    // Particle system
    public ParticleSystem ExplosionFx;
    // Explosion parameter
    public float ExRadius;  // Area of explosion
    public float ExPower;   // Power of explosion

    void Start()
    {
        if(VoodooSauce.GetPlayerCohort() != ("ExplosionObject"))
        {
            // Only this component is removed; the GameObject and its effects stay.
            Destroy(this);
        }
    }

    // Launch the explosion
    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            ExplosionEffect();
        }
    }

    private void ExplosionEffect()
    {
        ExplosionFx.Play();
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
        Vector3 explosionPos = transform.position;
        // Every collider within ExRadius is found, and only those on the Destructible layer are
        // acted on.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, ExRadius);

        foreach (Collider hit in colliders)
        {
            if (hit.gameObject.layer == LayerMask.NameToLayer("Destructible"))
            {
                Rigidbody[] childrenRigidbody = hit.GetComponentsInChildren<Rigidbody>();
                // Runs once for each rigidbody under the hit collider, so Die can run more than
                // once on the same object.
                for (int i = 0; i < childrenRigidbody.Length; i++)
                {
                    if (hit.gameObject.GetComponent<DestructibleObject>() != null)
                    {
                        hit.gameObject.GetComponent<DestructibleObject>().Die();
                        // Upwards modifier 3.0 lifts the force point below the object, so parts
                        // are thrown up as well as out.
                        childrenRigidbody[i].AddExplosionForce(ExPower, explosionPos, ExRadius, 3.0f);
                    }
                    else
                    {
                        // Without a DestructibleObject, the hit collider must carry its own
                        // Rigidbody; it is made non-kinematic and solid so the force moves it.
                        Rigidbody rb = hit.GetComponent<Rigidbody>();
                        rb.isKinematic = false;
                        hit.isTrigger = false;
                        rb.AddExplosionForce(ExPower, explosionPos, ExRadius, 3.0f);
                        // The hit's own body is pushed once, whatever lies under it.
                        break;
                    }
                    
                }
            }
        }
    }

    // Display the explosion range object in editor scene
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, ExRadius);
    }

}
