/*
 * Adds one point each time the object named Bird passes this trigger.
 */
using UnityEngine;

public class ObstacleMgmt : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.GetComponent<BirdController>() != null && col.name == "Bird")
        {
            GCScript.gcs.setScore(); 
        }
    }
}
