/*
 * Base component that calls each subclass's Init from Unity's Awake.
 */
using UnityEngine;

public abstract class Controller : MonoBehaviour {
    public abstract void Init();

    void Awake() {
        Init();
    }
}
