/// <summary>
/// Enumerations for effect, boost, quality, terrain type and terrain category values.
/// </summary>
public enum EFXType
{
    Destroy
}

public enum EBoostType
{
    Small,
    Medium,
    Hard
}

public enum EQuality
{
    Common,
    Rare
}

public enum ETerrainType
{
    Medieval,
    Western,
    Modern,
    SF,
    Mix
}

public enum ETerrainCategory
{
    Body
}
