/*
 * Base type for every event sent through Events. Raise dispatches on the event's exact runtime
 * type, so base-type listeners are not called.
 */
using UnityEngine;

public class GameEvent
{
}
