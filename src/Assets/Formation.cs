using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Events;

namespace Assets
{
    /// <summary>
    /// Sits on the player formation's root: child 0 holds the slot markers and child 1 the
    /// soldiers. It lays the soldiers out in the shape that FormationInterface chooses and moves
    /// to where the player taps.
    /// </summary>
    public class Formation : MonoBehaviour
    {
        /// <summary>
        /// The soldier objects under child 1; the first one leads.
        /// </summary>
        public List<GameObject> m_lSoldierList;

        public event EventHandler FormationMoving;

        public event EventHandler<FormationEventArgs> FormationLeaderArrived;

        [SerializeField]
        private float m_fMovementSpeed;

        /// <summary>
        /// The distance between two neighbouring slots.
        /// </summary>
        [SerializeField]
        private float m_fUnitSpacing;

        private byte m_bFormationChoice;

        private byte m_bDistributionChoice;

        /// <summary>
        /// How many soldiers the slots were last laid out for.
        /// </summary>
        private int m_iSoldiersLaidOut;

        private bool m_bMoving;

        private Vector3 m_vDestination;

        void Awake()
        {
            foreach (Transform soldier in transform.GetChild(1))
                m_lSoldierList.Add(soldier.gameObject);
            m_iSoldiersLaidOut = m_lSoldierList.Count;
            FormationInterface.FormationChanged += FormationInterface_FormationChanged;
        }

        void OnDestroy()
        {
            FormationInterface.FormationChanged -= FormationInterface_FormationChanged;
        }

        void FormationInterface_FormationChanged(object sender, FormationInterfaceEventArgs e)
        {
            m_bFormationChoice = e.ChosenFormation;
            m_bDistributionChoice = e.ChosenDistribution;
            LayOut();
        }

        void Update()
        {
            // A destroyed soldier leaves the list, and the rest are laid out again.
            m_lSoldierList.RemoveAll(soldier => soldier == null);
            if (m_lSoldierList.Count == 0)
                return;
            if (m_lSoldierList.Count != m_iSoldiersLaidOut)
                LayOut();

            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    MoveTo(new Vector3(hit.point.x, transform.position.y, hit.point.z));
            }

            if (m_bMoving)
            {
                transform.position = Vector3.MoveTowards(transform.position, m_vDestination, m_fMovementSpeed * Time.deltaTime);
                if (transform.position == m_vDestination)
                {
                    m_bMoving = false;
                    if (FormationLeaderArrived != null)
                        FormationLeaderArrived(this, new FormationEventArgs(m_lSoldierList[0]));
                }
            }
        }

        void MoveTo(Vector3 destination)
        {
            m_vDestination = destination;
            m_bMoving = true;
            // The leader faces the way the formation goes.
            Transform leader = m_lSoldierList[0].transform;
            leader.LookAt(leader.position + destination - transform.position);
            if (FormationMoving != null)
                FormationMoving(this, EventArgs.Empty);
        }

        /// <summary>
        /// One slot marker per soldier in the chosen shape; HEAVY_TO_LIGHT gives the heaviest the
        /// first slots, LIGHT_TO_HEAVY the lightest.
        /// </summary>
        void LayOut()
        {
            m_iSoldiersLaidOut = m_lSoldierList.Count;
            Transform slots = transform.GetChild(0);
            for (int i = slots.childCount; i < m_lSoldierList.Count; i++)
                new GameObject("Slot " + i).transform.SetParent(slots, false);
            for (int i = 0; i < m_lSoldierList.Count; i++)
                slots.GetChild(i).localPosition = SlotPosition(i, m_lSoldierList.Count);

            Func<GameObject, int> heavyness = soldier => soldier.GetComponent<Soldier>().heavynessNumber;
            List<GameObject> order = m_bDistributionChoice == (byte)FormationDistributions.LIGHT_TO_HEAVY
                ? m_lSoldierList.OrderBy(heavyness).ToList()
                : m_lSoldierList.OrderByDescending(heavyness).ToList();
            for (int i = 0; i < order.Count; i++)
                order[i].GetComponent<Soldier>().OnFormationUpdate(i);
        }

        /// <summary>
        /// The place of slot i of count, with the front at z 0 and the ranks behind it.
        /// </summary>
        Vector3 SlotPosition(int i, int count)
        {
            float spacing = m_fUnitSpacing;
            switch ((FormationChoices)m_bFormationChoice)
            {
                case FormationChoices.TRIANGLE:
                {
                    // Row k holds k + 1 soldiers, the point in front.
                    int row = 0;
                    while ((row + 1) * (row + 2) / 2 <= i)
                        row++;
                    int place = i - row * (row + 1) / 2;
                    return new Vector3((place - row / 2f) * spacing, 0, -row * spacing);
                }
                case FormationChoices.LINE:
                    return new Vector3((i - (count - 1) / 2f) * spacing, 0, 0);
                case FormationChoices.ECHELON:
                    return new Vector3(i * spacing, 0, -i * spacing);
                case FormationChoices.CIRCLE:
                {
                    double angle = 2 * Math.PI * i / count;
                    float radius = (float)Math.Max(spacing, count * spacing / (2 * Math.PI));
                    return new Vector3(radius * (float)Math.Sin(angle), 0, radius * (float)Math.Cos(angle));
                }
                case FormationChoices.STRIPE:
                    return new Vector3(0, 0, -i * spacing);
                case FormationChoices.WEDGE:
                {
                    // The point in front, then one soldier further back on each side in turn.
                    int rank = (i + 1) / 2;
                    return new Vector3((i % 2 == 0 ? rank : -rank) * spacing, 0, -rank * spacing);
                }
                case FormationChoices.CRECENT:
                {
                    // An arc of 240 degrees whose horns reach forward.
                    double angle = count > 1 ? (i / (count - 1.0) - 0.5) * 4 * Math.PI / 3 : 0;
                    float radius = (float)Math.Max(spacing, (count - 1) * spacing / (4 * Math.PI / 3));
                    return new Vector3(radius * (float)Math.Sin(angle), 0, radius * (1 - (float)Math.Cos(angle)));
                }
                default:
                {
                    // SQUARE: rows as long as the square root of the count.
                    int columns = (int)Math.Ceiling(Math.Sqrt(count));
                    return new Vector3((i % columns - (columns - 1) / 2f) * spacing, 0, -(i / columns) * spacing);
                }
            }
        }
    }
}
