/*
 * At Start, turns the Animator on only for the "AddAnim" player cohort and off for all others.
 */
using UnityEngine;

public class Peasent : MonoBehaviour
{
    private Animator Animator;

    private void Awake()
    {
        Animator = GetComponent<Animator>();
    }


    void Start()
    {

        if (VoodooSauce.GetPlayerCohort() == ("AddAnim"))
        {
            Animator.enabled = true;
        }
        else
        {
            Animator.enabled = false;
        }
    }
}
