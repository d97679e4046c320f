/*
 * Event with no data. Its listeners here return to their start state, for example by stopping
 * particles.
 */
using UnityEngine;

public class OnResetGameEvent : GameEvent {

}
