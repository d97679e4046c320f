/*
 * At start, shows or hides this object by whether the player's cohort is in CohortsNames.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateOnCohort : MonoBehaviour
{
	public bool Activate = false;
	public List<string> CohortsNames;

	void Start()
	{
		string cohort = VoodooSauce.GetPlayerCohort();

		bool found = false;
		if( cohort != null )
			found = (CohortsNames.Find(x => string.Equals(x, cohort)) != null);

		// With Activate true the object shows only on a match; with false it shows only without
		// one, which includes a null cohort.
		gameObject.SetActive(found == Activate);
	}
}
