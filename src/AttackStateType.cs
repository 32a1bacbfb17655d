/// <summary>
/// Lists the attack status effects: none, slow down, freeze and ED.
/// </summary>
public enum AttackStateType {
    None,
    SlowDown,
    Freeze,
    ED
}
