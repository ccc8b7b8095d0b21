/*
 * Reads both players' controls each frame and routes them to their cars and animators. Horizontal
 * axes steer through playerMovement and set the left and right animation flags, fire buttons throw
 * pillows through PillowFight, and the space buttons trigger a catch-up super jump. All input is
 * skipped while the time scale is zero, which is how the pause screen blocks it.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public GameObject Player1;
    public GameObject Player2;
    public Animator animation1;
    public Animator animation2;
    /// <summary>
    /// Seconds since the last super jump by either player; one timer is shared by both.
    /// </summary>
    private float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // GameStateManager sets time scale to zero while paused.
        if (Time.timeScale != 0) {
            if (Input.GetAxis("Horizontal1") != 0)
            {
                Player1.GetComponent<playerMovement>().MoveHorizontally(Input.GetAxis("Horizontal1"));
                if (Input.GetAxis("Horizontal1") > 0)
                {
                    // Droite and Gauche are kept mutually exclusive so the animator shows one turn
                    // direction at a time.
                    animation1.SetBool("Droite", true);
                    animation1.SetBool("Gauche", false);
                }
                if (Input.GetAxis("Horizontal1") < 0)
                {
                    animation1.SetBool("Gauche", true);
                    animation1.SetBool("Droite", false);
                }
            }
            else
            {
                // With no input both flags are cleared, returning the animator to its straight
                // pose.
                animation1.SetBool("Gauche", false);
                animation1.SetBool("Droite", false);
            }
            if (Input.GetAxis("Horizontal2") != 0)
            {
                Player2.GetComponent<playerMovement>().MoveHorizontally(Input.GetAxis("Horizontal2"));
                if (Input.GetAxis("Horizontal2") > 0)
                {
                    animation2.SetBool("Droite", true);
                    animation2.SetBool("Gauche", false);
                }
                if (Input.GetAxis("Horizontal2") < 0)
                {
                    animation2.SetBool("Gauche", true);
                    animation2.SetBool("Droite", false);
                }
            }
            else
            {
                animation2.SetBool("Gauche", false);
                animation2.SetBool("Droite", false);
            }

            if (Input.GetButtonDown("FirePillow1"))
            {
                // PillowFight enforces its own reload delay, so pressing fire early does nothing.
                Player1.GetComponent<PillowFight>().LaunchPillow();
            }
            if (Input.GetButtonDown("FirePillow2"))
            {
                Player2.GetComponent<PillowFight>().LaunchPillow();
            }
            if (Input.GetButtonDown("space1"))
            {
                Vector3 posP1 = Player1.transform.position;
                // A super jump needs the player to trail by more than 100 units on z and three
                // seconds to have passed: P1 at z = 50 and P2 at z = 160 gives 50 < 60, so P1 may
                // jump.
                if (posP1.z < Player2.transform.position.z - 100 && timer > 3)
                {
                    Player1.GetComponent<playerMovement>().superjump();
                    // Resetting the shared timer also makes the other player wait three seconds.
                    timer = 0;
                }
            }
            if (Input.GetButtonDown("space2"))
            {
                Vector3 posP2 = Player2.transform.position;
                if (posP2.z < Player1.transform.position.z - 100 && timer > 3)
                {
                    Player2.GetComponent<playerMovement>().superjump();
                    timer = 0;
                }
            }
        }
    }
}
