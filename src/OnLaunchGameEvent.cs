/*
 * Event with no data, so receivers act only on its arrival.
 */
using UnityEngine;

public class OnLaunchGameEvent : GameEvent
{

}
