using FortressBreaker;
using UnityEngine;

/// <summary>
/// File for tracking control for the Enemy Fortress Turrets
/// </summary>
public class TurretTracking : MonoBehaviour
{
    /// <summary>
    /// Properties
    /// </summary>

    ///enemy health object to determine if this is dead or not
    private EnemyHealth m_cHealth;

    ///the GameObject this is tracking
    [SerializeField] private GameObject m_cPlayerFormation;

    ///the distance at which these turrets will track the player Formation
    [SerializeField] private float m_fRayDistance;

    ///array of vectors for the LineRenderer component
    private Vector3[] m_lLineVectors;

    ///prefab of the focus reticle
    [SerializeField] private GameObject m_cFocusReticlePrefab;

    ///gameobject that is the focus reticle to determine lockon
    private GameObject m_cFocusReticle;

    ///determine if the player is in range for combat
    private bool m_bPlayerInRange;

    ///control boolean to disregard where the player is upon destruction
    private bool isQuitting;

    public bool IsPlayerInRange { get { return m_bPlayerInRange; } }

    /// <summary>
    /// Initializes the turret tracking and associated components
    /// </summary>
    private void Start()
    {
        m_lLineVectors = new Vector3[2];
        // Requires the turret to sit under a parent holding EnemyHealth. Without one, Update
        // throws on the first frame.
        m_cHealth = transform.parent.GetComponent<EnemyHealth>();

        if (m_cFocusReticle == null)
        {
            // The reticle is spawned unparented at the origin, so OnDestroy destroys it with this
            // turret. Start only hides it.
            m_cFocusReticle = Instantiate(m_cFocusReticlePrefab,
                                          new Vector3(0, 0, 0),
                                          Quaternion.Euler(90,0,0));

            m_cFocusReticle.transform.localScale = new Vector3(2.5f, 3f, 3f);
            m_cFocusReticle.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the location of the player at the hip of their formation
    /// </summary>
    public Vector3 getPlayerLocation()
    {
        // Offsets one unit along world -x from the formation's position, the same point the aiming
        // line ends at. A formation at (10, 0, 5) gives (9, 0, 5).
        return m_cPlayerFormation.transform.position - new Vector3(1,0,0);
    }

    /// <summary>
    /// Functions called each frame
    /// </summary>
    private void Update()
    {
        //turret is dead or the player formation is gone
        if(m_cHealth.isDead || m_cPlayerFormation == null)
        {
            GetComponent<LineRenderer>().enabled = false;
            m_cFocusReticle.SetActive(false);
            m_bPlayerInRange = false;
            return;
        }

        CheckIfPlayerInRange();
    }

    /// <summary>
    /// Checks whether the player formation is within range and updates the line and reticle
    /// </summary>
    private void CheckIfPlayerInRange()
    {
        //set the distance between the formation player and the turret
        float distance = Vector3.Distance(transform.position, 
                                          m_cPlayerFormation.transform.position);

        //set the direction between the formation player and the turret
        Vector3 direction = m_cPlayerFormation.transform.position - transform.position;

        // The range check is strict, so a formation exactly m_fRayDistance away counts as out of
        // range. A zero or negative distance never tracks.
        if (distance < m_fRayDistance)
        {
            m_cFocusReticle.SetActive(true);

            m_lLineVectors[0] = transform.position;

            //max up the player location to stay at the base of their hip
            m_lLineVectors[1] = m_cPlayerFormation.transform.position - new Vector3(1,0,0);


            GetComponent<LineRenderer>().SetPositions(m_lLineVectors);

            m_cFocusReticle.transform.position = m_lLineVectors[1];

            m_bPlayerInRange = true;
        }
        else
        {

            // Collapses both line ends to the origin rather than disabling the LineRenderer. The
            // renderer stays enabled, so it can show again on the next in-range frame.
            m_lLineVectors = new Vector3[2];
            GetComponent<LineRenderer>().SetPositions(m_lLineVectors);
            m_cFocusReticle.SetActive(false);
            m_bPlayerInRange = false;
        }
    }

    /// <summary>
    /// control boolean to avoid errors after closing the application
    /// </summary>
    void OnApplicationQuit()
    {
        isQuitting = true;
    }

    /// <summary>
    /// Cleanup after the application with these particular objects
    /// </summary>
    private void OnDestroy()
    {
        // Skipped while the application quits, because the reticle may already be destroyed during
        // shutdown.
        if (!isQuitting)
        {
            // Reset the debug line positions
            m_lLineVectors = new Vector3[2];

            // Destroy the focus reticle
            if (m_cFocusReticle != null)
                Destroy(m_cFocusReticle);
        }
    }
}
