/*
 * Runs the race's play, pause and end states around a finish trigger placed after the generated
 * track. Escape toggles pause by zeroing the time scale while playing, and returns to the menu
 * once the race has ended. The first player car to enter the trigger wins: the other car is
 * frozen, the pinata pieces are released and blown apart, the music and the player cameras are
 * swapped for an end sound and camera, and a second blast follows three seconds later. The state
 * field gates every step, so the finish is handled once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateManager : MonoBehaviour
{
    public GameObject terrainGenerator ;
    public GameObject progressBar ;
    public Camera[] playersCams;
    public Camera endCamera;
    public GameObject pinata;
    public GameObject pina1;
    public GameObject pina2;
    public Transform centerPinata;
    public ParticleSystem dust;

    /// <summary>
    /// Playing until a player reaches the finish; ending is never left except by loading the menu
    /// scene.
    /// </summary>
    private State state;
    private Text winner;

    // Use this for initialization
    void Start ()
	{
        state = State.playing;
        // The first Text among the children shows the pause message and the winner.
        winner = GetComponentInChildren<Text>();
        if (winner != null)
        {
            winner.text = string.Empty;
        }
        // Places the finish trigger past the last generated module: with 5 modules it sits at z =
        // 25 + 30 * 5 = 175.
        transform.position = new Vector3(0, 0, 25 + TerrainGenerator.moduleLength * terrainGenerator.GetComponent<TerrainGenerator>().numberOfLoadedModules);

        endCamera.gameObject.SetActive(false);
        pinata.SetActive(true);
        // Pinata pieces stay kinematic so they hang still until the explosion.
        pina1.GetComponent<Rigidbody>().isKinematic = true;
        pina2.GetComponent<Rigidbody>().isKinematic = true;
    }

    // Update is called once per frame
    void Update ()
    {

        // Pause only toggles before the race ends, so the end screen cannot be paused.
        if (state != State.ending)
        {
            //Gestion du pause
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (state == State.playing)
                {
                    winner.text = "Paused";
                    state = State.paused;
                    // Zero time scale stops physics and makes Time.deltaTime zero, which
                    // InputManager uses to ignore steering while paused.
                    Time.timeScale = 0;
                }
                else
                {
                    winner.text = string.Empty;
                    state = State.playing;
                    Time.timeScale = 1;
                }
            }
        }
        else
        {
            // After the ending, holding Escape restarts the menu music stopped at the finish and
            // reloads the menu.
            if (Input.GetKey(KeyCode.Escape))
            {
                SoundSingleton.GetInstance().PlayMusic();
                Application.LoadLevel("Menu");
                Time.timeScale = 1;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Later entries, including the losing car, are ignored once a winner exists.
        if (state == State.ending)
            return;
        if (other.tag == "Player1")
        {
            state = State.ending;
            winner.text = "Player 1 wins";
            GameObject player2 = GameObject.FindGameObjectWithTag("Player2");
            // The loser is put to sleep and made kinematic so it stops where it is.
            player2.GetComponent<Rigidbody>().Sleep();
            player2.GetComponent<Rigidbody>().isKinematic = true;
        }
        if (other.tag == "Player2")
        {
            state = State.ending;
            winner.text = "Player 2 wins";
            GameObject player1 = GameObject.FindGameObjectWithTag("Player1");
            player1.GetComponent<Rigidbody>().Sleep();
            player1.GetComponent<Rigidbody>().isKinematic = true;
        }

        if (state == State.ending)
        {
            Debug.Log("Pinata explosion");
            pina1.GetComponent<Rigidbody>().isKinematic = false;
            pina2.GetComponent<Rigidbody>().isKinematic = false;
            // Only pina1 gets the first blast; pina2 is merely freed to fall under physics.
            pina1.GetComponent<Rigidbody>().AddExplosionForce(1000, centerPinata.position, 100);
            dust.Play();
            SoundSingleton.GetInstance().StopMusic();
            gameObject.GetComponent<AudioSource>().Play();
            progressBar.SetActive(false);
            foreach (Camera c in playersCams)
            {
                c.gameObject.SetActive(false);
            }
            endCamera.gameObject.SetActive(true);
            pinata.SetActive(true);
            // RealEnd runs three seconds later in scaled time.
            Invoke("RealEnd" ,3);

        }
    }
    void RealEnd()
    {
        // A second, tighter blast on pina1 before the continue prompt is added.
        pina1.GetComponent<Rigidbody>().AddExplosionForce(1000, centerPinata.position, 20);
        winner.text += "\n Press esc to continue.";
    }

    private enum State
    {
        playing, paused, ending
    }
}
