/*
 * Spawns the enemy army one second after the level starts. Start collects every SpawnEnemy under
 * the first child's second child, and the Spawn coroutine walks each point, laying out its
 * soldiers and then its archers in lines. Units step by unitSpread along z, and after unitsPerLine
 * units a new line starts further along x. Each unit is parented to the second child of the scene
 * root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FortressBreaker
{
    public class EnemyManager : MonoBehaviour {
        public GameObject enemyArcher;
        public GameObject enemySoldier;

        //Array to store spawnpoints
        public SpawnEnemy [] spawnPoints;

        /// <summary>
        /// This is a field, but it is reset for each spawn point and each unit type, so it only
        /// counts units within the current line.
        /// </summary>
        int unitNumberOnLine;

        void Start () {
            spawnPoints = transform.GetChild(0).GetChild(1).GetComponentsInChildren<SpawnEnemy>();
            StartCoroutine(Spawn());
        }

        void Update () {

        }

        IEnumerator Spawn()
        {
            yield return new WaitForSeconds(1);

            foreach (SpawnEnemy spawn in spawnPoints) {
                Vector3 spawnPosition = spawn.transform.position;
                Vector3 spawnCurrent = spawn.transform.position;

                int spread = spawn.unitSpread;

                int unitsPerLine = spawn.unitsPerLine;
                unitNumberOnLine = 0;
                int lineMultiplier = 1;
                for (int i = 0; i < spawn.Soldiers; i++)
                {
                    if (unitNumberOnLine == unitsPerLine)
                    {
                        // Example with unitsPerLine 3, unitSpread 2 and 5 soldiers: three go at
                        // x+0 (z+0, z+2, z+4) and two at x+2, leaving lineMultiplier at 2.
                        spawnCurrent = spawnPosition + new Vector3((spread * lineMultiplier), 0, 0);
                        unitNumberOnLine = 0;
                        lineMultiplier++;
                    }
                    GameObject unit = Instantiate(this.enemySoldier, spawnCurrent, Quaternion.identity);
                    unit.transform.SetParent(transform.root.GetChild(1));
                    spawnCurrent += new Vector3(0, 0, spread);
                    unitNumberOnLine += 1;
                }
                // reset and make sure that archers are spawned behind the soldiers
                spawnCurrent = spawnPosition + new Vector3((spread * lineMultiplier), 0, 0);
                unitNumberOnLine = 0;
                for (int i = 0; i < spawn.Archers; i++)
                {
                    if (unitNumberOnLine == unitsPerLine)
                    {
                        lineMultiplier++;
                        spawnCurrent = spawnPosition + new Vector3((spread * lineMultiplier), 0, 0);
                        unitNumberOnLine = 0;
                    }
                    //Instantiate the unit at the current position on its line
                    GameObject unit = Instantiate(this.enemyArcher, spawnCurrent, Quaternion.identity);
                    unit.transform.SetParent(transform.root.GetChild(1));
                    spawnCurrent += new Vector3(0, 0, spread);
                    unitNumberOnLine += 1;
                }
            }
        }
    }
}
