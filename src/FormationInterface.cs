/*
 * Turns formation button clicks into the static FormationChanged event. Each click handler casts
 * an enum value to byte and writes it into one of two properties. The property setter stores the
 * value and raises the event with the current formation choice, the current distribution choice
 * and _init, so subscribers get both values together. Because the event is static, listeners hear
 * from every instance.
 */
using UnityEngine;
using Assets.Scripts.Events;
using System;

public class FormationInterface : MonoBehaviour {
    public static event EventHandler<FormationInterfaceEventArgs> FormationChanged;
    private byte _iformationChoice;
    private byte _init;
    private byte _iformationDistributionChoice;

    public byte FormationChoiceSelected
    {
        get
        {
            return _iformationChoice;
        }
        set
        {
            // The setter raises the event on every assignment, even one that repeats the current
            // value.
            _iformationChoice = value;
            OnFormationChoiceSelected(_iformationChoice);
        }
    }

    public byte FormationDistributionChoice {
        get {
            return _iformationDistributionChoice;
        }
        set {
            _iformationDistributionChoice = value;
            OnFormationDistributionChoiceSelected(_iformationDistributionChoice);
        }
    }

    private void OnFormationChoiceSelected(byte formationNumber) {
       // The distribution sent here is whatever was last stored, which is 0 until a distribution
       // button is clicked.
       FormationChanged(this, new FormationInterfaceEventArgs(formationNumber, FormationDistributionChoice, _init));
    }

    private void OnFormationDistributionChoiceSelected(byte formationDistributionNumber) {
        FormationChanged(this, new FormationInterfaceEventArgs(_iformationChoice, formationDistributionNumber, _init));
    }



    #region Button Input Check
    public void OnClickSquare() {

        FormationChoiceSelected = (byte)FormationChoices.SQUARE;

    }

    public void OnClickTriangle() {

        FormationChoiceSelected = (byte)FormationChoices.TRIANGLE;

    }

    public void OnClickLine() {

        FormationChoiceSelected = (byte)FormationChoices.LINE;

    }

    public void OnClickEchelon() {

        FormationChoiceSelected = (byte)FormationChoices.ECHELON;

    }

    public void OnClickCircle() {

        FormationChoiceSelected = (byte)FormationChoices.CIRCLE;

    }

    public void OnClickStripe() {

        FormationChoiceSelected = (byte)FormationChoices.STRIPE;

    }

    public void OnClickWedge() {

        FormationChoiceSelected = (byte)FormationChoices.WEDGE;

    }

    public void OnClickCrecent() {

        FormationChoiceSelected = (byte)FormationChoices.CRECENT;

    }

    public void OnClickHeavyToLight() {

        // Distribution buttons leave the stored formation choice as it is, and the event still
        // reports it alongside the new distribution.
        FormationDistributionChoice = (byte)FormationDistributions.HEAVY_TO_LIGHT;

    }

    public void OnClickLightToHeavy() {

        FormationDistributionChoice = (byte)FormationDistributions.LIGHT_TO_HEAVY;

    }

    #endregion
}
