/*
 * Spawns one enemy every spawnInterval seconds for as long as its coroutine runs, picking a prefab
 * at random from enemies and placing it at this object's position with no rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public GameObject[] enemies;
    public float spawnInterval = 3f;

    void Start()
    {
        StartCoroutine(SpawnEnemies());
    }

    
    void Update()
    {
        
    }

    IEnumerator SpawnEnemies()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);

            // The integer Random.Range excludes its upper bound, so every index of enemies can be
            // picked. The first spawn waits one full interval.
            int randomIndex = Random.Range(0, enemies.Length);

            Instantiate(enemies[randomIndex], transform.position, Quaternion.identity);
        }
    }
}
