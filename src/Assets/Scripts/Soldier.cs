using System;
using UnityEngine;
using Assets.Scripts.Events;

namespace Assets.Scripts
{
    /// <summary>
    /// Soldier components are placed on all minions spawned 
    /// through a general soldier prefab.
    /// </summary>
    public class Soldier : MonoBehaviour
    {
        /// <summary>
        /// The debug log.
        /// </summary>
        bool DebugLog;

        /// <summary>
        /// The formation leader.
        /// </summary>
        GameObject formationLeader;

        bool LeaderArrived;

        Vector3 lastPosition;

        /// <summary>
        /// The unit indicies are used to store the every
        /// minion's current position in the formation.
        /// </summary>
        private int m_iUnitIndex;

        private Vector3 m_vLocalPositionTarget;

        /// <summary>
        /// A trigger switch to start interpolating the game object.
        /// </summary>
        private bool m_bUnitLocationSwitch;

        /// <summary>
        /// The n major number indicates the length of 
        /// the declaration list in which the unit lies.
        /// </summary>
        public int heavynessNumber;

        /// <summary>
        /// One of the signals used by the formation to know when
        /// every unit is in their place.
        /// </summary>
        int _iObjectMovedIntoFormationPosition;

        /// <summary>
        /// Every write raises ObjectAccountedFor, even if the value does not change.
        /// </summary>
        public int objectsAcountedFor
        {
            get { return _iObjectMovedIntoFormationPosition; }
            set
            {
                _iObjectMovedIntoFormationPosition = value;
                OnObjectArrived();
            }
        }

        /// <summary>
        /// Static, so one handler list is shared by every soldier; a subscriber receives arrivals
        /// from all units, with the soldier as sender.
        /// </summary>
        public static EventHandler ObjectAccountedFor;

        // Use this for initialization
        void Start()
        {
            LeaderArrived = false;
            lastPosition = new Vector3(0, 0, 0);
            // Falls back to the sibling order until OnFormationUpdate gives an explicit slot.
            m_iUnitIndex = transform.GetSiblingIndex();
            Formation formation = GetComponentInParent<Formation>();
            formation.FormationLeaderArrived += Formation_FormationLeaderArrived;
            formation.FormationMoving += Formation_FormationMoving;
        }

        public void OnFormationUpdate(int unitIndex)
        {
            m_iUnitIndex = unitIndex;
            // Expects the slot markers to be the children of the first child of the grandparent,
            // in unit index order; an index past their count throws.
            m_vLocalPositionTarget = transform.parent.parent.GetChild(0).GetChild(m_iUnitIndex).transform.localPosition;
            m_bUnitLocationSwitch = true;
        }

        void Formation_FormationLeaderArrived(object sender, FormationEventArgs e)
        {
            formationLeader = e.FormationLeader;
            LeaderArrived = true;
        }

        void Formation_FormationMoving(object sender, EventArgs e)
        {
            LeaderArrived = false;
        }

        void Formation_FormationSoldierUpdate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls an event which indicates that an object has arrived at it's real
        /// spot.
        /// </summary>
        public void OnObjectArrived()
        {
            if (ObjectAccountedFor != null)
                ObjectAccountedFor(this, EventArgs.Empty);
        }

        Vector3 RotateFormation(GameObject leaderRotationUnit)
        {
            return leaderRotationUnit.transform.rotation.eulerAngles;
        }

        void RotateUnitToFaceLeader()
        {
            Vector3 newTarget = RotateFormation(formationLeader);
            Quaternion rotationNewTarget = Quaternion.Euler(newTarget);
            // A factor of deltaTime * 5 eases toward the leader's rotation, closing roughly 8% of
            // the gap per frame at 60 fps.
            transform.rotation = Quaternion.Lerp(transform.rotation, rotationNewTarget, Time.deltaTime * 5f);
        }

        public void Update()
        {


            // Rotates the current unit to match that of the formation.
            if (formationLeader != null)
            {
                float currentAngle = Quaternion.Angle(formationLeader.transform.rotation, gameObject.transform.rotation);
                Vector3 curPosition = transform.position;
                // Rotation happens only while the unit is standing still (position equal to last
                // frame's), so units still walking into place do not turn.
                if (LeaderArrived && (currentAngle >=1) && curPosition == lastPosition)
                {                    
                    RotateUnitToFaceLeader();
                }
                else if (LeaderArrived && currentAngle < 1)
                {                    
                    // Counted once per leader arrival; clearing LeaderArrived stops a second count
                    // until the next arrival.
                    objectsAcountedFor++;
                    LeaderArrived = false;
                }
                lastPosition = curPosition;
            }

          

            if (m_bUnitLocationSwitch)
            {
                // A fixed 5% per frame, so the approach slows near the target; the 0.01 threshold
                // below ends it.
                transform.localPosition = Vector3.Lerp(transform.localPosition, m_vLocalPositionTarget, 0.05f);

                if (Vector3.Distance(transform.localPosition, m_vLocalPositionTarget) < 0.01)
                {
                    m_bUnitLocationSwitch = false;
                }
            }
        }
    }
}
