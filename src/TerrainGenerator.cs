/*
 * Builds the race track once at startup as a row of modules 30 units long along z, with random
 * decor around them. The first module is always the first prefab at z = 0, then
 * numberOfLoadedModules - 1 random modules follow, each possibly mirrored, with an obstacle and
 * three decor pieces, and the finish module closes the row. The modules are queued oldest first so
 * later calls can add one at the far end or remove the nearest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerrainGenerator : MonoBehaviour
{
    /// <summary>
    /// Module length on z, shared with GameStateManager to place the finish.
    /// </summary>
    public const float moduleLength = 30f;

    public GameObject[] ModulePrefabs;
    public GameObject[] DecorPrefabs;
    public int numberOfLoadedModules = 5;
    /// <summary>
    /// Finish module placed after the random ones.
    /// </summary>
    public GameObject lastModule;
    public GameObject player1;
    public GameObject player2;

    /// <summary>
    /// z where the next module will be placed.
    /// </summary>
    private float currentDistance;

    private Queue<GameObject> allModules;

    // Use this for initialization
    void Start()
    {
        // Reset to the origin, since SpawnNextModule moves this object along the track.
        transform.position = Vector3.zero;
        currentDistance = transform.position.z;

        allModules = new Queue<GameObject>(numberOfLoadedModules);

        allModules.Enqueue(Instantiate(ModulePrefabs[0], new Vector3(0, 0, currentDistance), Quaternion.identity) as GameObject);

        var offset = gameObject.transform.position + Random.insideUnitSphere * 20;
        offset.y += 10;
        var decor = Instantiate(DecorPrefabs[Random.Range(0, DecorPrefabs.Length)], offset, Quaternion.identity) as GameObject;
        decor.transform.Rotate(Random.insideUnitSphere * 30);

        currentDistance += moduleLength;


        // With 5 modules the random ones land at z = 30, 60, 90 and 120 and the finish at 150, six
        // modules in all.
        for (int i = 1; i < numberOfLoadedModules; i++)
        {
            allModules.Enqueue(SpawnNextModule());
        }

        allModules.Enqueue(Instantiate(lastModule, new Vector3(0, 0, currentDistance), Quaternion.identity) as GameObject);

        // This object was last moved to the final random module, so this decor sits around it.
        offset = gameObject.transform.position + Random.insideUnitSphere * 20;
        offset.y += 10;
        decor = Instantiate(DecorPrefabs[Random.Range(0, DecorPrefabs.Length)], offset, Quaternion.identity) as GameObject;
        decor.transform.Rotate(Random.insideUnitSphere * 30);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddModuleToQueue()
    {
        allModules.Enqueue(SpawnNextModule());
    }

    public void RemoveModuleFromQueue()
    {
        Destroy(allModules.Dequeue());
    }

    private int SelectRandomModule()
    {
        return Random.Range(0, ModulePrefabs.Length);
    }

    private GameObject SpawnNextModule()
    {
        GameObject module;
        module = Instantiate(ModulePrefabs[SelectRandomModule()], new Vector3(0, 0, currentDistance), Quaternion.identity) as GameObject;
        // Mirrors the module on x about half the time.
        module.transform.localScale = new Vector3(module.transform.localScale.x * Mathf.Sign(Random.Range(-1f, 1f)), module.transform.localScale.y, module.transform.localScale.z);

        // Moved here so ObstacleGenerator and the decor spawn around the new module.
        gameObject.transform.position = new Vector3(0, 0, currentDistance);
        gameObject.GetComponent<ObstacleGenerator>().SpawnObstacle();
        for (int i = 0; i < 3; i++)
        {
            var offset = gameObject.transform.position + Random.insideUnitSphere * 20;
            offset.y += 10;
            var decor = Instantiate(DecorPrefabs[Random.Range(0, DecorPrefabs.Length)], offset, Quaternion.identity) as GameObject;
            decor.transform.Rotate(Random.insideUnitSphere * 30);
        }

        currentDistance += moduleLength;

        return module;
    }
}
