/*
 * Pushes any object tagged Player1 or Player2 that enters this trigger forward by boost, through
 * its SpeedControl.
 */
using UnityEngine;

public class BoostZone : MonoBehaviour
{
    public float boost = 1f;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player1") || col.gameObject.CompareTag("Player2"))
        {
            col.gameObject.GetComponent<SpeedControl>().GainSpeedBoost(boost);
        }
    }
}
