/*
 * Moves each player's icon along a vertical bar in proportion to how far that car has travelled on
 * z.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;
    public Image playerIcon1;
    public Image playerIcon2;

    public float minPosition = -200f;
    public float maxPosition = 200f;

    private float totalDistance;

    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        // This object's z is taken as the full track length, so its position sets the bar's scale.
        totalDistance = gameObject.transform.position.z;
        // Maps z from 0 to the track length onto minPosition to maxPosition: with a length of 175,
        // z = 87.5 gives 87.5 * 400 / 175 - 200 = 0, the middle of the bar.
        playerIcon1.rectTransform.anchoredPosition = new Vector3(-20, player1.transform.position.z * (maxPosition - minPosition)/totalDistance + minPosition, 0);
        playerIcon2.rectTransform.anchoredPosition = new Vector3(20, player2.transform.position.z * (maxPosition - minPosition) / totalDistance + minPosition, 0);
    }
}
