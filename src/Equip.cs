/// <summary>
/// Defines equipment stat types, quality tiers and main attributes. Store rolls cast random indexes
/// to EquiType and scale values by Quality's order.
/// </summary>
public enum EquiType {
    None = 0,
    AttackNum = 1,
    AttackSpeed = 2,
    Strength = 3,
    Agile = 4,
    Intelligence = 5,
    Physical1 = 6,
    Physical2 = 7,
    Physical3 = 8,
    Magic1 = 9,
    Magic2 = 10,
    Magic3 = 11,
    Cooling = 12,
}

public enum Quality {
    N,
    R,
    SR,
    SSR
}

public enum MainAttribute {
    Strength,
    Agrle,
    Intelligence,
}
