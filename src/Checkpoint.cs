/*
 * Gives each player car that crosses this trigger a respawn point, which its SpeedControl uses
 * after a fall or a flip.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public float coord_x;
    public float coord_y = 1;
    public float coord_z = 1;

    void Start()
    {
        // The public values act as offsets from this object, so coord_y = 1 at y = 0 puts the
        // respawn one unit above the checkpoint.
        coord_x += gameObject.transform.position.x;
        coord_y += gameObject.transform.position.y;
        coord_z += gameObject.transform.position.z;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if ((other.tag == "Player1")||(other.tag=="Player2"))
        {
            other.gameObject.GetComponent<SpeedControl>().setCheckpoint(coord_x,coord_y,coord_z);
        }
    }

}
