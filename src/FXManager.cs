/*
 * Pools particle effects by EFXType and places them on request. On enable it builds one pool of 20
 * for each prefab, keyed by that prefab's Type. Spawn takes a free instance, parents it to the
 * player camera, scales it to the player and plays it. ThrowBack returns an effect to the pool for
 * its type.
 */
using System.Collections.Generic;
using UnityEngine;

public class FXManager : MonoSingleton<FXManager>
{
    public List<FX> FXPrefabs = new List<FX>();

    public Dictionary<EFXType, Pooling<FX>> Pooling = new Dictionary<EFXType, Pooling<FX>>();

    private void OnEnable()
    {
        for (int i = 0; i < FXPrefabs.Count; i++)
        {
            Pooling<FX> pool = new Pooling<FX>();
            pool.AddToPool(20, FXPrefabs[i]);
            // If two prefabs share a Type, Add throws on the second one.
            Pooling.Add(FXPrefabs[i].Type, pool);
        }
    }

    public void Spawn(EFXType type, Vector3 position, Quaternion rotation = default(Quaternion), float scaleModifier = 1)
    {
        // When Use returns null, the effect is skipped without any log.
        var fx = Pooling[type].Use(position, rotation);

        if (fx != null)
        {
            fx.transform.SetParent(MonoSingleton<PlayerCamera>.Instance.transform);
            fx.transform.localScale = MonoSingleton<Player>.Instance.transform.localScale * scaleModifier;
            fx.Launch();
        }
    }

    public void SpawnAroundPlayer(EFXType type, Vector3 aimedPosition, Quaternion rotation = default(Quaternion), float scaleModifier = 1)
    {
        Vector3 spawnPlayerPosition = MonoSingleton<Player>.Instance.transform.position;

        Vector3 centerPosition = aimedPosition;
        // Moving the target to the player's height keeps the offset direction horizontal.
        centerPosition.y = MonoSingleton<Player>.Instance.transform.position.y;

        Vector3 direction = (centerPosition - spawnPlayerPosition).normalized;

        // Offsets toward the target by 2.85 times the player's x scale times scaleModifier. For
        // example, a scale of 2 and a modifier of 1 place the effect 5.7 units out.
        spawnPlayerPosition += direction * (MonoSingleton<Player>.Instance.transform.localScale.x * (0.95f * 3f) * scaleModifier);

        Spawn(type, spawnPlayerPosition, rotation, scaleModifier);
    }

    public void ThrowBack(FX fx)
    {
        Pooling[fx.Type].ThrowBack(fx);
    }
}
