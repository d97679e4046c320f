/*
 * Editor-created asset holding a level's terrain type, skybox, fog color and terrain count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelInfos", menuName = "Godzilla/LevelInfos", order = 2)]
public class LevelInfos : ScriptableObject
{
    public ETerrainType Type;
    public Material Skybox;
    public Color FogColor;
    public int LevelTerrains = 5;
}
