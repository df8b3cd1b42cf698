using Assets;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FortressBreaker
{
    /// <summary>
    /// On the main camera: keeps its starting offset to the players that it follows, flashes the
    /// screen and adds soldiers to the formation that it follows.
    /// </summary>
    public class CameraFollow : MonoBehaviour {
        [SerializeField]
        private List<GameObject> m_lPlayers;

        /// <summary>
        /// A full-screen image of the camera's UI.
        /// </summary>
        [SerializeField]
        private Image m_cFlashImage;

        /// <summary>
        /// Seconds a flash takes to fade back to clear.
        /// </summary>
        [SerializeField]
        private float m_fFlashTime;

        [SerializeField]
        private GameObject m_cSoldierPrefab;

        private Vector3 m_vOffset;

        private Color m_cFlashColor;

        private float m_fFlashElapsed;

        void Awake() {
            m_vOffset = transform.position - PlayersCentre();
        }

        void Update() {
            if (m_lPlayers.Exists(player => player != null)) {
                transform.position = PlayersCentre() + m_vOffset;
            }

            m_fFlashElapsed += Time.deltaTime;
            m_cFlashImage.color = Color.Lerp(m_cFlashColor, Color.clear, m_fFlashElapsed / m_fFlashTime);
        }

        /// <summary>
        /// The mean position of the players that are left.
        /// </summary>
        Vector3 PlayersCentre() {
            List<GameObject> players = m_lPlayers.FindAll(player => player != null);
            Vector3 sum = Vector3.zero;
            foreach (GameObject player in players) {
                sum += player.transform.position;
            }
            return players.Count == 0 ? sum : sum / players.Count;
        }

        public void AddPlayer(GameObject player) {
            m_lPlayers.Add(player);
        }

        public void FlashWhite() {
            m_cFlashColor = Color.white;
            m_fFlashElapsed = 0;
        }

        public void FlashRed() {
            m_cFlashColor = Color.red;
            m_fFlashElapsed = 0;
        }

        /// <summary>
        /// Adds amount soldiers under the soldiers of the followed formation, which lays them out.
        /// </summary>
        public void AddMinionsToFormation(int amount) {
            Formation formation = m_lPlayers.Find(player => player != null && player.GetComponent<Formation>() != null).GetComponent<Formation>();
            for (int i = 0; i < amount; i++) {
                GameObject soldier = Instantiate(m_cSoldierPrefab);
                soldier.transform.SetParent(formation.transform.GetChild(1), false);
                formation.m_lSoldierList.Add(soldier);
            }
        }
    }
}
