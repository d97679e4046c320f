/*
 * Asset with a destructible's base HP, score, and the boost it grants.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DestructibleProfile", menuName = "Godzilla/DestructibleProfile", order = 1)]
public class DestructibleProfile : ScriptableObject
{
    public int HP;
    public double Score;
    public float BoostModifier;
    public EBoostType BoostType;
}
