/*
 * Shows a score marker that rises for a while and then flies to the spawn-unit button, where it
 * destroys itself. Start launches MoveText, which waits m_fFloatTime scaled seconds and then
 * switches Update from the rising branch to the homing branch. Each frame while homing, Update
 * calls ReturnSummonButtonPosition to find the button's world position and to store the button
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreObjectScript : MonoBehaviour
{
    private bool MoveUpwards = true;
    private bool MoveToButton;
    public float m_fLerpTime = 15;
    public float m_fFloatTime = 1;
    [SerializeField]
    private float destroyTime;
    private bool m_bSwitchPosition;
    private float m_fCurrentLerpTime;
    private GameObject m_cGameSpawnButton;

    // Start is called before the first frame update
    void Start()
    {
        MoveToButton = false;
        StartCoroutine(MoveText());
    }

    // Update is called once per frame
    void Update()
    {
        m_fCurrentLerpTime += Time.deltaTime;

        if (MoveUpwards)
        {
            // A lerp factor of 1 returns the target, so the marker moves exactly 0.1 units along z
            // every frame.
            transform.position = Vector3.Lerp(transform.position, transform.position + new Vector3(0, 0, 0.1f), 1f);   
        }



        if (MoveToButton)
        {
            // The factor is time since Start over m_fLerpTime, including the float phase. With the
            // defaults of 15 and 1, it is about 0.07 when homing begins and reaches 1 at 15
            // seconds.
            transform.position = Vector3.Lerp(transform.position, ReturnSummonButtonPosition(), m_fCurrentLerpTime / m_fLerpTime);
        }

        if (MoveToButton && Vector3.Distance(transform.position, ReturnSummonButtonPosition()) < 2)
        {
            // Sets the very fast pulse only when the button is active, its first child has at
            // least three children, and the pulse is not already on.
            if(m_cGameSpawnButton.activeSelf && m_cGameSpawnButton.transform.GetChild(0).childCount > 2 && !m_cGameSpawnButton.transform.GetChild(0).GetChild(2).GetComponent<UIButtonBehaviour>().m_bVeryFastPulseActive)
            {
                m_cGameSpawnButton.transform.GetChild(0).GetChild(2).GetComponent<UIButtonBehaviour>().m_bVeryFastPulseActive = true;
            }

            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Returns summon button position.
    /// </summary>
    /// <returns>The summon button position.</returns>
    Vector3 ReturnSummonButtonPosition()
    {        
        // The last child whose name matches wins. If none matches, the origin is returned and
        // m_cGameSpawnButton keeps its previous value.
        Vector3 buttonWorldPos = new Vector3(0, 0, 0);
        Transform parent = Camera.main.transform.GetChild(0);

        foreach (Transform child in parent)
        {
            if (child.gameObject.name.Contains("SpawnUnitButtonBackgroundEdge"))
            {
                m_cGameSpawnButton = child.gameObject;
                // The child's position is treated as a screen point, and y is flattened to 0.
                buttonWorldPos = new Vector3(Camera.main.ScreenToWorldPoint(child.position).x, 0, Camera.main.ScreenToWorldPoint(child.position).z); 
            }
        }
        return buttonWorldPos;
    }

    IEnumerator MoveText()
    {
        yield return new WaitForSeconds(m_fFloatTime);
        MoveUpwards = false;
        MoveToButton = true;

    }
}
