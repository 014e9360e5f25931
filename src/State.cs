/*
 * Base of a chain of level states. Activate shows the object and records the previous state. Enter
 * asks Events to exit that previous state. Complete asks Events to activate nextState and, if
 * exitInComplete is set, to exit this one. Exit ends every active child Marker and hides the
 * object.
 */
using UnityEngine;

public class State : MonoBehaviour {

    public State nextState;
    protected State lastState;
    protected Frog player;
    protected bool enterStay;

    public bool exitInComplete;

    public float distanceToEnterStay = 0.2f;

    public virtual void Activate(){
        Activate(null);
    }

    public virtual void Activate(State _lastState){
        gameObject.SetActive(true);
        lastState = _lastState;
        RemakeSworms();
    }

    void CanRemakeSworms(){

    }

    void RemakeSworms(){

    }

    public virtual void Enter(){
        // lastState is cleared so subclasses that call Enter every frame ask Events to exit it
        // only once.
        if(lastState != null){
            Events.ExitState(lastState);
            lastState = null;
        }

    }

    public virtual void Complete(){
        if(nextState != null){
            Events.ActivateNewState(this, nextState);
        }
        if(exitInComplete){
            Events.ExitState(this);
        }
    }

    public virtual void Exit(){
        Marker[] markers = gameObject.GetComponentsInChildren<Marker>();
        foreach(Marker m in markers){
            if(m.gameObject.active){
                m.End();
            }
        }
        CanRemakeSworms();
        gameObject.SetActive(false);
    }
}
