/*
 * Requests a target of 60 frames per second as soon as the object awakens.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour
{
	private void Awake()
	{
		Application.targetFrameRate = 60;
	}
}
