/*
 * Carries the score gained, the world position and the quality, which WorldScore shows as a label
 * tinted by quality.
 */
using UnityEngine;

public class OnScoreSpawnEvent : GameEvent
{
    public double ScoreGained;
    public Vector3 Position;
    public EQuality Quality;
}
