/*
 * Building and unit kinds. Each enum puts None at -1 so the real kinds start at 0, and ends with a
 * count member equal to the number of kinds; Count and Atanka are aliases with no values of their
 * own.
 */
using UnityEngine;

public enum BuildingType
{
    None = -1,
    LandBase,
    AirBase,
    Turret,
    TurretMark2,
    AirTurret,
    CombinedTurret,
    ControlPoint,
    MineField,
    LandSpawner,
    LightEngineryBase,
    HeavyEngineryBase,
    NapalmStrike,
    MissileStrike,
    FittingZone,
    BuildsCount, Count = BuildsCount
}

public enum UnitType
{
    None = -1,
    Buggy = 0,
    BuggyAa,
    Artillery,
    HeavyTank,
    SupportPlatform,
    Scout,
    MissileLauncher,
    Helicopter,
    Bomber,
    Destroyer,
    ExtraTank,

    UnitsCount, Count = UnitsCount, Atanka = Buggy
}
