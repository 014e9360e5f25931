/*
 * Keeps a swarm of units grouped into heaps. Each heap has a target point, and its units aim at
 * random spots on a small sphere around that point. Two self-restarting coroutines drive it: one
 * adds a random sphere heap when the total unit count falls below minUnitsCount, and the other
 * moves heap points when their timers run out. An optional camera heap of badUnit instances
 * follows a spot in front of the camera. RemakeSwarm destroys every unit and restarts from Start,
 * but only after CanRemakeSwarm has been called.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class Sworm : MonoBehaviour {
    
    public List<GameObject> unit;
    public GameObject badUnit;
    
    /// <summary>
    /// Range of distances from this transform for heap points.
    /// </summary>
    public Vector2 minMaxBigSphere;
    /// <summary>
    /// Range of radii for unit positions around their heap point.
    /// </summary>
    public Vector2 minMaxSmallSphere;
    public int minUnitsCount;
    /// <summary>
    /// Cast to int after adding 1, so (3,5) gives Random.Range(3, 6) truncated: 3, 4 or 5, with 6
    /// only if the float lands exactly on the maximum.
    /// </summary>
    public Vector2 unitsCountInTheHeap;
    public Vector2 heapsTimeToChangePlace;
    public float badFlyDistance = 0.3f;
    public AnimationCurve hight;
    
    public float additionalUp;
    public int badFlyCounts;
    int unitsCount;
    float everyTimeCheckPosition = 0.5f;
    float everyTimeCheckCount = 1f;
    
    List<Heap> heaps;
    
    float distanceToBadFly = 0.4f;
    int lastHeapIndex;

    Transform cameraTransform;
    bool canRemakeSwarm;
    public bool noMim;

    protected class Heap{
        public float timer;
        public int heapId;
        public Vector3 point;
        public List<Unit> units;

        public enum heapType
        {
            sphere = 0, camera = 1,
        };

        public heapType currentType;

        /// <summary>
        /// Counts only units that are active and enabled; checkUnitsCount counts list entries
        /// instead.
        /// </summary>
        public int getUnitsCount(){
            int count = 0;
            foreach(Unit unit in units){
                if(unit.isActiveAndEnabled){
                    count ++;
                }
            }
            return count;
        }
    };
    
    public void CanRemakeSwarm(){
        canRemakeSwarm = true;
    }

    public void RemakeSwarm(){
        if(canRemakeSwarm){
            foreach(Heap heap in heaps){
                foreach(Unit unit in heap.units){
                    if(unit != null){
                        Destroy(unit.gameObject);
                    }
                }
            }
       
            // Heap ids start again from 1, and Start rebuilds the camera heap and starts new
            // coroutines in place of the old ones.
            lastHeapIndex = 1;
            heaps = new List<Heap>();

            StopAllCoroutines();
            Start();
        }
    }

    void Awake(){
        canRemakeSwarm = false;
        // Starts the ids at 1; RemakeSwarm resets to the same value.
        lastHeapIndex ++;
        heaps = new List<Heap>();
    }
    
    void Start () {
        // If no object is tagged MainCamera, cameraTransform stays null and NewPointForBadHeap
        // returns the world origin.
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        if(camera != null){
            cameraTransform = camera.transform;
        }

        if(badFlyCounts > 0){
            MakeNewHeap(badUnit, Heap.heapType.camera);
        }

        StartCoroutine(checkUnitsCount());
        StartCoroutine(checkHeapsPosition());
    }
    
    /// <summary>
    /// Adds at most one sphere heap per second.
    /// </summary>
    IEnumerator checkUnitsCount(){
        yield return new WaitForSeconds(everyTimeCheckCount);
        int count = 0;
        foreach(Heap h in heaps){
            count += h.units.Count;
        }
        unitsCount = count;
        if(unitsCount < minUnitsCount){
            MakeNewHeap(unit[UnityEngine.Random.Range(0, unit.Count)], Heap.heapType.sphere);
        }
        StartCoroutine(checkUnitsCount());
    }
    
    IEnumerator checkHeapsPosition(){
        yield return new WaitForSeconds(everyTimeCheckPosition);
        foreach(Heap h in heaps){
            // The timer drops by 0.5 each pass and is checked before the drop. A sphere heap with
            // timer 1.2 reaches -0.3 after three passes and moves on the fourth.
            if(h.currentType == Heap.heapType.sphere && h.timer < 0){
                h.timer = UnityEngine.Random.Range(heapsTimeToChangePlace.x, heapsTimeToChangePlace.y);
                h.point = NewPointForHeap();
            }
            if(h.currentType == Heap.heapType.camera && h.timer < 0){
                // A camera heap is checked again about every 1.5 seconds: from 1, the timer
                // reaches -0.5 after three passes.
                h.timer = 1; 
                h.point = NewPointForBadHeap(h);
            }
            h.timer -= everyTimeCheckPosition;
        }
        StartCoroutine(checkHeapsPosition());
    }
    
    /// <summary>
    /// currentType is left at its default, sphere, unless the type is camera. The camera case
    /// starts from a zero point, so NewPointForBadHeap falls back to a random heap point for the
    /// first placement.
    /// </summary>
    protected void MakeNewHeap(GameObject _unit, Heap.heapType type){

        Heap newHeap = new Heap();
        newHeap.heapId = lastHeapIndex;
        newHeap.point = Vector3.zero;
        
        int count = 0;
        switch(type){
        case Heap.heapType.sphere:
            newHeap.point = NewPointForHeap();
            newHeap.timer = UnityEngine.Random.Range(heapsTimeToChangePlace.x, heapsTimeToChangePlace.y);
            count = (int)UnityEngine.Random.Range(unitsCountInTheHeap.x, unitsCountInTheHeap.y + 1);
            break;
        case Heap.heapType.camera:
            newHeap.point = NewPointForBadHeap(newHeap);
            newHeap.timer = 1; 
            count = badFlyCounts;
            newHeap.currentType = Heap.heapType.camera;
            break;
        }
        for(int i = 0; i < count ; i++){
            Unit newFly = MakeNewUnit(_unit);
            if(newHeap.units == null) newHeap.units = new List<Unit>();
            newFly.transform.position = newPointForUnit(newFly.gameObject, newHeap);
            // Only the first unit keeps its AudioSource, enabled and starting from a random time
            // within its first second; the others have theirs removed, so each heap has one sound.
            if(i == 0){
                if(newFly.GetComponent<AudioSource>()){
                    newFly.GetComponent<AudioSource>().enabled = true;
                }
                if(newFly.GetComponent<AudioSource>()){
                    newFly.GetComponent<AudioSource>().time = UnityEngine.Random.value;
                }
            }
            else{
                Destroy(newFly.GetComponent<AudioSource>());
            }
            newHeap.units.Add(newFly);
        }
        heaps.Add(newHeap);
        lastHeapIndex ++;
    }


    protected Unit MakeNewUnit(GameObject _unit){
        GameObject newUnit = Instantiate(_unit);
        newUnit.transform.parent = transform;
        Unit f = newUnit.GetComponent<Unit>();
        f.name += "_" + ((int)(UnityEngine.Random.value * 1000)).ToString();
        // lastHeapIndex is raised only after the heap is added, so this equals the id of the heap
        // being built; NewPointForUnit uses it to find the heap.
        f.swormId = lastHeapIndex;
        f.sworm = this;
        f.AddNewAimFunction(NewPointForUnit);
        // Units get a floor at the swarm's height, or lower by the largest small-sphere radius
        // when noMim is set.
        if(!noMim){
            f.minY = transform.position.y;
        }
        else{
            f.minY = transform.position.y - minMaxSmallSphere.y;
        }
        return f;
    }

    protected Heap GetHeapWithId(int id){
        foreach(Heap h in heaps){
            if(h.heapId == id){
                return h;
            }
        }
        return null;
    }

    protected Vector3 newPointForUnit(GameObject unit, Heap heap){
        Vector3 point = new Vector3((UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10).normalized;
        return point * UnityEngine.Random.Range(minMaxSmallSphere.x, minMaxSmallSphere.y) + heap.point;
    }

    protected Vector3 NewPointForUnit(Unit unit){

        Heap h = GetHeapWithId(unit.swormId);
        if(h != null){
            Vector3 point = new Vector3((UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10).normalized;
            // The two position terms cancel, so this is a point on the small sphere around the
            // heap point. A unit whose heap id is not found aims at the world origin.
            return point * UnityEngine.Random.Range(minMaxSmallSphere.x, minMaxSmallSphere.y) + (h.point - unit.transform.position) + unit.transform.position;
        }
        else{
            return Vector3.zero;
        }
    }

    protected Vector3 NewPointForBadHeap(Heap heap){
        if(heap.point == Vector3.zero){
            return NewPointForHeap();
        }
        else if (cameraTransform != null){
            Vector3 aim = Vector3.zero;
            // Targets a spot badFlyDistance in front of the camera only while the camera is within
            // distanceToBadFly of the swarm; otherwise it picks a random heap point. Either aim is
            // used only while the camera looks above the horizontal, and otherwise the heap stays
            // put.
            if(distanceToBadFly > Vector3.Distance(cameraTransform.position, transform.position)){
                aim = cameraTransform.position + cameraTransform.forward*badFlyDistance;
            }
            else{
                aim = NewPointForHeap();
            }
            if(Vector3.Angle(cameraTransform.forward, Vector3.up) < 90){
                return aim;
            }
            else{
                return heap.point;
            }

        }
        

        return new Vector3(0,0,0);
    }

    protected Vector3 NewPointForHeap(){
        // r is uniform between the two minMaxBigSphere values. The direction is horizontal unless
        // noMim is set.
        float r = UnityEngine.Random.value * (minMaxBigSphere.y - minMaxBigSphere.x) + minMaxBigSphere.x;
        Vector3 point = Vector3.zero;
        if(!noMim){
            point = new Vector3((UnityEngine.Random.value - 0.5f) * 10, 0, (UnityEngine.Random.value - 0.5f) * 10).normalized;
        }
        else{
            point = new Vector3((UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10, (UnityEngine.Random.value - 0.5f) * 10).normalized;
        }

        Vector3 lift = Vector3.up * hight.Evaluate(UnityEngine.Random.value);
        // The lift from the curve tilts the direction before it is normalised, so the point stays
        // exactly r from this transform before additionalUp is added. For example, point (1,0,0),
        // r 2 and lift 2 give an offset of about (1.41,1.41,0).
        Vector3 direction = (point*r+lift).normalized;
        return transform.position + (direction * r) + additionalUp * new Vector3(0,1,0);
    }

}
