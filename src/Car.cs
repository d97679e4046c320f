/*
 * Moves the object forward along local z at Speed units per second and wraps it back to MinZ,
 * keeping the x and y recorded in Start; outside the "AddAnim" player cohort it disables itself in
 * Start.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public float MinZ;
    public float MaxZ;

    public int Speed;

    Vector3 PosBuffer;

    void Start()
    {
        if (VoodooSauce.GetPlayerCohort() != ("AddAnim"))
        {
            GetComponent<Car>().enabled = false;
        }
        else
        {
            PosBuffer = transform.localPosition;
        }
    }

    void Update()
    {

        if (transform.localPosition.z < MaxZ)
        {
            transform.localPosition += Vector3.forward * Time.deltaTime * Speed;
        }
        else
        {
            transform.localPosition = new Vector3(PosBuffer.x, PosBuffer.y, MinZ);
        }
    }

    void ResetPos()
    {
        Debug.Log("ICI");
    }
}
