/*
 * Drops a random obstacle prefab near this object and keeps only those that settle. Each spawned
 * obstacle is checked one second later: if still moving it is destroyed, otherwise it joins a
 * queue, and the oldest one is removed once the queue reaches its limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ObstacleGenerator : MonoBehaviour
{

    public GameObject[] obstaclePrefabs;
    public int numberOfObstacles = 5;
    /// <summary>
    /// Kept obstacles in spawn order, oldest first.
    /// </summary>
    private Queue<GameObject> obstacles;

    private GameObject waitingObject;
    public float FallingCheckOffset = 0.1f;


    // Use this for initialization
    void Start()
    {

        obstacles = new Queue<GameObject>(numberOfObstacles);
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void SpawnObstacle()
    {
        // Random point within four units of this object.
        var offset = Random.insideUnitSphere * 4;
        waitingObject = Instantiate(obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)], gameObject.transform.position + offset, Quaternion.identity) as GameObject;
        Invoke("IsFalling", 1);
    }

    private void IsFalling()
    {
        // Still moving after one second counts as falling and the obstacle is discarded.
        if (Mathf.Abs(waitingObject.GetComponent<Rigidbody>().velocity.magnitude) > FallingCheckOffset)
        {
            Destroy(waitingObject);
            return;
        }
        obstacles.Enqueue(waitingObject);
        // With numberOfObstacles = 5, adding the fifth removes the oldest, so four stay in the
        // scene.
        if (obstacles.Count >= numberOfObstacles)
        {
            Destroy(obstacles.Dequeue());
        }
    }
}
