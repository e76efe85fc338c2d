using UnityEngine;

public class FilterOwnerPlayerUnitsInZone : BaseFilterScript {

    public float ZoneRadius;

    public FilterOwnerPlayerUnitsInZone() {
    }

    // Проверить объект, его позицию, владельца объекта. Если объект мой, и он попадает в зону поражения, вернуть истину
    // иначе ложь
    public override bool ProcessFilter(int ObjectId) {
        Vector3 ObjectPos = GetObjectPosition(ObjectId);
        bool isCanProcessState = false;
        // Distance is measured in full 3D, so a height difference between unit and touch point
        // also counts against ZoneRadius; a unit exactly on the edge is included.
        float dist = Vector3.Distance(ObjectPos, touchVector3);
        if (dist <= ZoneRadius && GetOwnerPlayerId(ObjectId) == ownerPlayerId) {
            // Ownership and range alone are not enough; a matching object that is not a unit is
            // still rejected.
            isCanProcessState = IsUnit(ObjectId);
        }
        return isCanProcessState;
    }
}
