using UnityEngine;

namespace FortressBreaker
{
    /// <summary>
    /// Health of an enemy unit or turret; it counts as dead at 0 or less.
    /// </summary>
    public class EnemyHealth : MonoBehaviour {
        public float currentHealth;

        public bool isDead {
            get { return currentHealth <= 0; }
        }
    }
}
