/*
 * Moves a player car and returns it to its last checkpoint when it goes wrong. Each physics step
 * drives all four wheels with a fixed torque and adds forward force only when the speed counter
 * has changed since the last step. Kids raise the counter, pillows lower it and leave a boost
 * pickup behind, and checkpoints update the respawn point. The car respawns at once if it falls
 * below y = -3, or after more than two seconds upside down.
 */
using UnityEngine;

public class SpeedControl : MonoBehaviour
{
    [Header("Counters values")]
    public int StartingSpeedFactorCount = 3;
    /// <summary>
    /// Counter value at the last physics step, so each change turns into a single push.
    /// </summary>
    private int previousSpeedCounter;
    public int speedFactorCounter;

    [Header("Speed values")]
    public float ForwardBaseAcceleration = 1f;
    public float ForwardSpeedUpgrade = 0.1f;
    public float MotorSpeed = 40f;
    [Header("Others")]
    public GameObject SpeedBoostPrefab;
    public WheelCollider l1;
    public WheelCollider l2;
    public WheelCollider r1;
    public WheelCollider r2;

    /// <summary>
    /// Respawn point; until a checkpoint is passed it is (0, 1, 1).
    /// </summary>
    private float checkpoint_x;
    private float checkpoint_y = 1;
    private float checkpoint_z = 1;

    /// <summary>
    /// Seconds spent upside down, reset once the car rights itself.
    /// </summary>
    private float resetTimer;

    // Use this for initialization
    void Start()
    {
        speedFactorCounter = StartingSpeedFactorCount;
        previousSpeedCounter = 0;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Falling off the track resets the car straight away.
        if (gameObject.transform.position.y <= -3)
        {
            gameObject.transform.position = new Vector3(checkpoint_x, checkpoint_y, checkpoint_z);
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.GetComponent<Rigidbody>().Sleep();
        }
            
        // up.y below -0.7 means tilted about 134 degrees or more from upright.
        if (gameObject.transform.up.y < -0.7)
        {
            resetTimer += Time.deltaTime;
            if (resetTimer > 2)
            {
                gameObject.transform.position = new Vector3(checkpoint_x, checkpoint_y, checkpoint_z);
                gameObject.transform.rotation = Quaternion.identity;
                gameObject.GetComponent<Rigidbody>().Sleep();
            }
        }
        else
        {
            resetTimer = 0;
        }

        l1.motorTorque = MotorSpeed;
        l2.motorTorque = MotorSpeed;
        r1.motorTorque = MotorSpeed;
        r2.motorTorque = MotorSpeed;
        // The push is the change in counter times ForwardSpeedUpgrade: 3 to 4 with 0.1 adds 0.1
        // once, a drop adds a backward push, and the first step after Start pushes 3 * 0.1 = 0.3
        // from zero.
        gameObject.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * (speedFactorCounter - previousSpeedCounter) * ForwardSpeedUpgrade);
        previousSpeedCounter = speedFactorCounter;
        
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Kid"))
        {
            GainSpeedCounter();
            Destroy(collision.gameObject);
        }
    }
    public void GainSpeedCounter()
    {
        speedFactorCounter++;
    }

    public void LoseSpeedCounter()
    {
        // A pickup is left only when the counter is at least one, but the counter drops either way
        // and can go below zero.
        if (speedFactorCounter >= 1)
        {
            LeaveSpeedBoostBehind();
        }
        speedFactorCounter--;
    }

    public void GainSpeedBoost(float speedBoost)
    {        
        gameObject.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * speedBoost);
    }

    private void LeaveSpeedBoostBehind()
    {
        Vector3 pos = transform.position;
        // The pickup appears one unit up and one unit behind the car.
        pos.y += 1;
        pos.z -= 1;
        Instantiate(SpeedBoostPrefab, pos, Quaternion.identity);
    }

    public void setCheckpoint(float x, float y, float z)
    {
        checkpoint_x = x;
        checkpoint_y = y;
        checkpoint_z = z;
    }

}
