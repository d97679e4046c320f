/*
 * An empty GameEvent subclass whose type alone carries the meaning.
 */
using UnityEngine;

public class OnTerrainRemoveEvent : GameEvent
{

}
