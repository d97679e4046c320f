/*
 * Event with no data. CameraShake answers it with its hardest shake.
 */
using UnityEngine;

public class OnPlayerDeathEvent : GameEvent
{
    
}
