using UnityEngine;

namespace FortressBreaker
{
    /// <summary>
    /// A spawn point: EnemyManager lines up this many soldiers, then archers, unitsPerLine to a
    /// column and unitSpread apart.
    /// </summary>
    public class SpawnEnemy : MonoBehaviour {
        public int unitSpread;
        public int unitsPerLine;
        public int Soldiers;
        public int Archers;
    }
}
