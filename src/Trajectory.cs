/*
 * Holds ten curves and a move curve. Start publishes the instance in a static field so the static
 * getters can return a random one of the ten or the move curve. The getters read that field, so
 * they rely on an instance having run Start.
 */
using UnityEngine;

public class Trajectory : MonoBehaviour {
    public AnimationCurve curves0;
    public AnimationCurve curves1;
    public AnimationCurve curves2;
    public AnimationCurve curves3;
    public AnimationCurve curves4;
    public AnimationCurve curves5;
    public AnimationCurve curves6;
    public AnimationCurve curves7;
    public AnimationCurve curves8;
    public AnimationCurve curves9;
    
    public AnimationCurve moveFunTrajectory;

    /// <summary>
    /// Set by every instance's Start, so the last one to start is used.
    /// </summary>
    public static Trajectory myTrajectories;
    void Start(){
        myTrajectories = this;
    }

    public static AnimationCurve getRandomCurve(){
        // The upper bound of the integer Random.Range is exclusive, so index is from 0 to 9.
        int index = UnityEngine.Random.Range(0, 10);
        switch(index){
        case (0):
            return myTrajectories.curves0;
        case (1):
            return myTrajectories.curves1;
        case (2):
            return myTrajectories.curves2;
        case (3):
            return myTrajectories.curves3;
        case (4):
            return myTrajectories.curves4;
        case (5):
            return myTrajectories.curves5;
        case (6):
            return myTrajectories.curves6;
        case (7):
            return myTrajectories.curves7;
        case (8):
            return myTrajectories.curves8;
        case (9):
            return myTrajectories.curves9;
        
        }

        return myTrajectories.curves0;
    }

    public static AnimationCurve getFunMoveTrajectory(){
        return myTrajectories.moveFunTrajectory;
    }
}
