/*
 * Carries a boost's strength and kind; movement turns Modifier into an impulse and Type into a
 * haptic level.
 */
using UnityEngine;

public class OnPlayerBoostEvent : GameEvent
{
    public float Modifier;
    public EBoostType Type;
}
