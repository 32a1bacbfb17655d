/*
 * Shared declarations only: a three-value InjuredType enum, HarmInfo pairing a Figure with a
 * float, and three interfaces of parameterless void methods.
 */
using UnityEngine;

public enum InjuredType {
    Increases,
    SpeedCut,
    Vertigo,
}

public struct HarmInfo {
    public Figure figure;
    public float num;
}

public interface IUpStar {
    // 升星
    void UpStar();
}

public interface IFigureGroup {
    // 激活组合技
    void Activa();
    // 取消组合技
    void Dormancy();
}

public interface IFigureSkill {
    // 1星技能
    void OneStarSkill();
    // 3星技能
    void ThreeStarSkill();
}
