/*
 * Holds a terrain type set in the inspector and has no behaviour.
 */
using UnityEngine;

public class StartingTerrain : MonoBehaviour
{
    public ETerrainType TerrainType;
}
