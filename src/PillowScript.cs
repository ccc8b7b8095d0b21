/*
 * Removes a thrown pillow once it falls below y = -10, or when it hits a player car, which loses
 * one speed counter.
 */
using UnityEngine;

public class PillowScript : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}

	// Update is called once per frame
	void Update () {
        if (gameObject.transform.position.y <= -10) {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player1") || collision.gameObject.CompareTag("Player2"))
        {
            collision.gameObject.GetComponent<SpeedControl>().LoseSpeedCounter();
            Destroy(gameObject);
        }
    }
}
