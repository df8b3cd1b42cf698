/*
 * Points UI icons towards tracked scene objects. Start makes one icon per tracked object; each
 * physics step SetPointers turns this transform towards each target, rotates the compass image and
 * the icon's arrow to that heading, and shows or hides the icon. SetTestIconOnEdge maps the
 * heading to one of sixteen points on the edge of the UI rectangle, and the icon eases towards it.
 * m_vNewPoint and m_fCurrentLerpTime are shared by all icons, so each icon uses the values set by
 * the call just made for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISideScreenUIPointers : MonoBehaviour {
    [SerializeField]
    private List<GameObject> m_lTrackObjectsList = new List<GameObject>();
    [SerializeField]
    private GameObject m_cCapturePoint;
    private List<GameObject> m_lIconsList = new List<GameObject>();

    [SerializeField]
    private GameObject m_cCompasUIImage;

    [SerializeField]
    private GameObject m_cTestIconImage;

    /// <summary>
    /// Divisor for the easing factor in SetPointers.
    /// </summary>
    private float m_fLerpTime = 10.0f;

    [SerializeField]
    private float m_fDistanceToHide;

    private Vector2 m_vLastPoint;
    private Vector2 m_vNewPoint;

    private float m_fCurrentLerpTime;

    // Use this for initialization
    void Start () {
        // Only used if the first heading falls exactly on a sector boundary, which
        // SetTestIconOnEdge leaves unchanged.
        m_vNewPoint = new Vector2(100, 100);

        for (int i = 0; i < m_lTrackObjectsList.Count; i++)
        {
            m_lIconsList.Add(Instantiate(m_cTestIconImage));
            // Each icon is parented under the first child of this object's parent.
            m_lIconsList[i].transform.SetParent(transform.parent.GetChild(0));
        }

	}
	
	// Called every fixed framerate frame
	void FixedUpdate () {
        SetPointers();
    }

    void SetPointers()
    {
        for (int i = 0; i < m_lIconsList.Count; i++)
        {

            if (m_lTrackObjectsList[i] != null)
            {
                // LookAt followed by eulerAngles.y gives the world heading to the target in
                // [0,360), which is moved into z so it can rotate flat UI elements.
                transform.LookAt(m_lTrackObjectsList[i].transform);

                Vector3 RotEuler = transform.rotation.eulerAngles;
                //Lock xz to get only y rotations
                RotEuler = new Vector3(0, 0, RotEuler.y);

                m_cCompasUIImage.transform.rotation = Quaternion.Euler(RotEuler);

                m_lIconsList[i].transform.GetChild(0).GetChild(0).transform.localRotation = Quaternion.Euler(0, 0, RotEuler.z);

                if (!m_lTrackObjectsList[i].activeInHierarchy)
                {
                    m_lIconsList[i].SetActive(false);
                }
                else
                {
                    m_lIconsList[i].SetActive(true);
                }

                SetTestIconOnEdge(RotEuler, m_lIconsList[i]);


                // This test runs after the activity test and overrides it: farther than
                // m_fDistanceToHide shows the icon, nearer hides it, exactly equal keeps the
                // earlier state.
                if (Vector3.Distance(m_lTrackObjectsList[i].transform.position, transform.position) > m_fDistanceToHide && !m_lIconsList[i].activeInHierarchy)
                {
                    m_lIconsList[i].SetActive(true);
                }
                else if (Vector3.Distance(m_lTrackObjectsList[i].transform.position, transform.position) < m_fDistanceToHide && m_lIconsList[i].activeInHierarchy)
                {
                    m_lIconsList[i].SetActive(false);
                }

                // Time.deltaTime is the fixed step here. Because SetTestIconOnEdge resets this to
                // 1 while the icon is off its point, t is about (1 + 0.02) / 10 = 0.102 with a
                // 0.02 s step, so each step closes about a tenth of the remaining gap.
                m_fCurrentLerpTime += Time.deltaTime;

                if (m_lIconsList[i].GetComponent<RectTransform>().anchoredPosition != m_vNewPoint)
                {
                    Vector2 LerpedPos = Vector2.Lerp(m_lIconsList[i].GetComponent<RectTransform>().anchoredPosition, m_vNewPoint, m_fCurrentLerpTime / m_fLerpTime);

                    m_lIconsList[i].GetComponent<RectTransform>().anchoredPosition = LerpedPos;
                }

                if (m_lTrackObjectsList[i].name.Contains("Enemy"))
                {
                    m_lIconsList[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.red;
                }
            }
            else
            {
                // A null entry, including a destroyed object, just hides its icon.
                m_lIconsList[i].SetActive(false);
            }
        }
    }

    void SetTestIconOnEdge(Vector3 RotEuler, GameObject Icon)
    {

        m_vLastPoint = Icon.GetComponent<RectTransform>().anchoredPosition;
        // Sixteen sectors of 22.5 degrees centred on multiples of 22.5: 0 maps to the top edge, 90
        // to the right (375,25), 180 to the bottom, 270 to the left. This first test covers the
        // wrap at 0/360.
        if (RotEuler.z < 11.25 || RotEuler.z > 348.75)
        {
            m_vNewPoint = new Vector2(25f, 225f);
        }
        else if (RotEuler.z < 348.75 && RotEuler.z > 326.25)
        {
            m_vNewPoint = new Vector2(-175f, 225f);
        }
        else if (RotEuler.z < 326.25 && RotEuler.z > 303.75)
        {
            m_vNewPoint = new Vector2(-375f, 225f);
        }
        else if (RotEuler.z < 303.75 && RotEuler.z > 281.25)
        {
            m_vNewPoint = new Vector2(-375f, 100f);
        }
        else if (RotEuler.z < 281.25 && RotEuler.z > 258.75)
        {
            m_vNewPoint = new Vector2(-375f, 25f);
        }
        else if (RotEuler.z < 258.75 && RotEuler.z > 236.25)
        {
            m_vNewPoint = new Vector2(-375f, -100f);
        }
        else if (RotEuler.z < 236.25 && RotEuler.z > 213.75)
        {
            m_vNewPoint = new Vector2(-375f, -225f);
        }
        else if (RotEuler.z < 213.75 && RotEuler.z > 191.25)
        {
            m_vNewPoint = new Vector2(-200f, -225f);
        }
        else if (RotEuler.z < 191.25 && RotEuler.z > 168.75)
        {
            m_vNewPoint = new Vector2(25f, -225f);
        }
        else if (RotEuler.z < 168.75 && RotEuler.z > 146.25)
        {
            m_vNewPoint = new Vector2(200f, -225f);
        }
        else if (RotEuler.z < 146.25 && RotEuler.z > 123.75)
        {
            m_vNewPoint = new Vector2(375f, -225f);
        }
        else if (RotEuler.z < 123.75 && RotEuler.z > 101.25)
        {
            m_vNewPoint = new Vector2(375, -100f);
        }
        else if (RotEuler.z < 101.25 && RotEuler.z > 78.75)
        {
            m_vNewPoint = new Vector2(375f, 25f);
        }
        else if (RotEuler.z < 78.75 && RotEuler.z > 56.25)
        {
            m_vNewPoint = new Vector2(375f, 100f);
        }
        else if (RotEuler.z < 56.25 && RotEuler.z > 33.75)
        {
            m_vNewPoint = new Vector2(375f, 225f);
        }
        else if (RotEuler.z < 33.75 && RotEuler.z > 11.25)
        {
            m_vNewPoint = new Vector2(200f, 225f);
        }

        // m_vLastPoint is the icon's current position, so the reset repeats every step until the
        // icon sits exactly on its point. An angle exactly on a boundary, such as 33.75, matches
        // no branch and keeps the previous m_vNewPoint.
        if (m_vNewPoint != m_vLastPoint)
        {
            m_fCurrentLerpTime = 1.0f;
        }
        
    }
}
