/*
 * Throws a pillow from above this object whenever the reload time has passed since the last throw.
 */
using UnityEngine;

public class PillowFight : MonoBehaviour {

    public GameObject PillowPrefab;
    public Vector3 launchAngle = Vector3.zero;
    public float reloadTime = 1f;
    public bool pillowReady;

    /// <summary>
    /// Seconds since the last throw; starting at zero, the first throw must wait reloadTime.
    /// </summary>
    private float timer;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
	}

	public void LaunchPillow()
    {
        if (timer >= reloadTime) {
			Debug.Log ("Fire Pillow");
			timer = 0;
			Vector3 position = gameObject.transform.position;
			// Spawned half a unit up, then pushed with launchAngle as a force vector and spun
			// about the x axis.
			position.y += 0.5f;
			GameObject pillow = Instantiate (PillowPrefab, position, Quaternion.identity) as GameObject;
			pillow.GetComponent<Rigidbody>().AddForce(launchAngle);
			pillow.GetComponent<Rigidbody>().AddTorque(Vector3.right);
		}
    }
}
