/*
 * Action script whose ProcessScript changes the object's Armor attribute; card processing does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class actionScript : BaseActionScript {

    public actionScript() {
    }

    public override void ProcessScript(int ObjectId) {
        Vector3 ObjectPos = GetObjectPosition(ObjectId);
        Vector3 vect = ObjectPos - touchVector3;



        ChangeObjectAttribute(ObjectId, AttrType.Armor, 2e7f, 10, ModificatorSpecies.Neutral);

    }

    public override void ProcessCardScript() {
    }

    public override Dictionary<string, object> GetTokens() {
        // Callers get null, not an empty dictionary.
        return null;
    }

}
