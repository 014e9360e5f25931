/*
 * Base for controllers that give units aim points; the defaults return the world origin and build
 * no path.
 */
using UnityEngine;

public class UnitsMoveController : MonoBehaviour {
    
    protected virtual Vector3 NewPointForUnit(Unit unit){
        return Vector3.zero;
    }

    protected virtual Vector3 NewPointForRun(Unit unit){
        return Vector3.zero;
    }
    
    public virtual void makeRandomBesier(int count, Unit unit, MegaShape ms){
    }
}
