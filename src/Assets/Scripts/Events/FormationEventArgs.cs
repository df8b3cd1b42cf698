/*
 * Two EventArgs subclasses carry event data: one holds the GameObject leading a formation, the
 * other holds three byte choices. Each value is set only in a constructor, so handlers read fixed
 * values.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Events
{
    public class FormationEventArgs : EventArgs
    {
        public FormationEventArgs(GameObject Formationleader)
        {
            FormationLeader = Formationleader;
        }

        public GameObject FormationLeader { get; private set; }
    }

    public class FormationInterfaceEventArgs : EventArgs
    {
        /// <summary>
        /// Each byte is stored as passed, with no range check.
        /// </summary>
        public FormationInterfaceEventArgs(byte ChosenFormation, byte ChosenDistribution, byte init)
        {
            this.ChosenFormation = ChosenFormation;
            this.ChosenDistribution = ChosenDistribution;
            this.Init = init;
        }

        public byte ChosenFormation { get; private set; }
        public byte ChosenDistribution { get; private set; }
        public byte Init { get; private set; }
    }
}
