/*
 * Steers a player car by pushing it sideways and turning it about its vertical axis, and gives it
 * a fixed jump up and forward.
 */
using UnityEngine;

public class playerMovement : MonoBehaviour
{
    public float horizontalSpeedFactor = 1;
    public float RotationFactor = 1;
    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    public void MoveHorizontally(float inputAxis)
    {
        // Side force scales with frame time and axis value, along world x.
        gameObject.GetComponent<Rigidbody>().AddForce(Time.deltaTime * inputAxis * horizontalSpeedFactor, 0, 0);

        // RotationFactor degrees of yaw per call at full input.
        gameObject.transform.Rotate(new Vector3(0, RotationFactor * inputAxis, 0));
    }

    public void superjump()
    {
        // World-space force, 5000 up and 10000 along z.
        gameObject.GetComponent<Rigidbody>().AddForce(0, 5000, 10000);
    }
}
