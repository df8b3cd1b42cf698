/// <summary>
/// The shapes that FormationInterface's buttons choose, sent as byte values.
/// </summary>
public enum FormationChoices : byte {
    SQUARE,
    TRIANGLE,
    LINE,
    ECHELON,
    CIRCLE,
    STRIPE,
    WEDGE,
    CRECENT
}

/// <summary>
/// The order in which the soldiers take the slots, heaviest or lightest first.
/// </summary>
public enum FormationDistributions : byte {
    HEAVY_TO_LIGHT,
    LIGHT_TO_HEAVY
}
