/*
 * Runs the camera-front overlay of way markers, task panels and the aim marker. Awake subscribes
 * to the marker, aim and water events, which OnDestroy removes; it also makes a private copy of
 * the aim prefab and starts a two-second polling coroutine. Each frame, Update asks every marker
 * not switched Off, and the aim copy, to reposition. The myState property decides which object
 * lists are visible. A new aim switches to hunter at once, while losing the aim, losing the frog
 * or changing water medium leads back to explore.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CamerafrontObjects : MonoBehaviour {

    public List<ShowMarkerWay> showMarkersWay;
    public List<TaskShow> tasks;

    public Aim aim;
    private Aim _aim;

    

    private watchState _myState;
    private watchState myState
    {
        get { return _myState; }
        set
        {
            _myState = value;
            foreach (GameObject go in exploreStateShow)
            {
                go.SetActive((_myState == watchState.explore));
            }
            if (_myState == watchState.hunter)
            {
                if (Water)
                {
                    foreach (GameObject go in hunterStateShowUnderWater)
                    {
                        go.SetActive((_myState == watchState.hunter));
                    }
                }
                else
                {
                    foreach (GameObject go in hunterStateShow)
                    {
                        go.SetActive((_myState == watchState.hunter));
                    }
                }
            }
            else
            {
                if (hunterStateShowUnderWater != null)
                {
                    foreach (GameObject go in hunterStateShowUnderWater)
                    {
                        if(go != null)
                            go.SetActive((_myState == watchState.hunter));
                    }
                }
                if (hunterStateShow != null)
                {
                    foreach (GameObject go in hunterStateShow)
                    {
                        if (go != null)
                            go.SetActive((_myState == watchState.hunter));
                    }
                }
                
            }
            
        }
    }
    public List<GameObject> exploreStateShow;
    public List<GameObject> hunterStateShow;
    public List<GameObject> hunterStateShowUnderWater;
    public bool Water;
    public AimRadius aimRadius;
    public AimRadius aimRadiusWater;


    public void OnTask(int id)
    {
        // Ids at or beyond the task count are ignored.
        if(tasks != null)
            if (tasks.Count > id)
            {
                tasks[id].gameObject.SetActive(true);
            }
    }

    public void OffTask(int id)
    {
        if (tasks != null)
            if (tasks.Count > id)
            {
                tasks[id].gameObject.SetActive(false);
            }
    }


    public enum watchState
    {
        explore,
        hunter
    }


    void Awake()
    {
        Events.AddMarkerWay += AddMarkerWay;
        Events.RemoveMarkerWay += RemoveMarkerWay;
        Events.newAim += setNewAim;
        Events.ChangeWaterNormal += NormalWater;
        Events.ChangeWaterUnder += UnderWater;
        // Set through the property so the explore objects are shown and the hunter objects hidden
        // from the start.
        myState = watchState.explore;
        if(aim != null)
        {
            // The prefab reference stays untouched; only this instance, _aim, is updated each
            // frame.
            GameObject go = Instantiate(aim.gameObject);
            _aim = go.GetComponent<Aim>();
        }
        StartCoroutine(checkHunterState());
        
    }

    public void NormalWater()
    {
        // Changing medium always falls back to explore, which hides the hunter objects of the old
        // medium.
        Water = false;
        myState = watchState.explore;
    }

    public void UnderWater()
    {
        Water = true;
        myState = watchState.explore;
    }

    public void UpdateCheckObjectsCamera()
    {
        if(showMarkersWay != null)
            foreach (ShowMarkerWay mw in showMarkersWay)
            {
                if (mw != null)
                    if(!mw.Off)
                        mw.ChecKUpdate();
            }
        if (_aim != null)
        {
            _aim.ChecKUpdate();
        }
    }

    public void Update()
    {
        UpdateCheckObjectsCamera();
    }

    public void AddMarkerWay(ShowMarkerWay markerWay)
    {
        // A duplicate is not added again, but FindClosest still reruns and the marker's active
        // state follows its recomputed Off flag.
        if (!showMarkersWay.Contains(markerWay))
        {
            showMarkersWay.Add(markerWay);
        }
        FindClosest();
        if (markerWay.Off)
        {
            markerWay.gameObject.SetActive(false);
        }
        else
        {
            markerWay.gameObject.SetActive(true);
        }
    }
    public void RemoveMarkerWay(ShowMarkerWay markerWay)
    {
        if (showMarkersWay.Contains(markerWay))
        {
            showMarkersWay.Remove(markerWay);
        }
        FindClosest();
        markerWay.gameObject.SetActive(false);
    }

    public void FindClosest()
    {
        // Only markers whose watched object is nearer than 1000 units qualify. The nearest gets
        // Off false and all others Off true; for example, markers at 5 and 12 units leave only the
        // 5-unit one active. With no qualifying marker, the Off flags stay as they were.
        float value = 1000;
        ShowMarkerWay close = null;

        foreach (ShowMarkerWay mw in showMarkersWay)
        {
            float dist = Vector3.Distance(transform.position, mw.IWatch.transform.position);
            if (dist < value)
            {
                value = dist;
                close = mw;
            }
        }

        if (close != null)
        {
            foreach (ShowMarkerWay mw in showMarkersWay)
            {
                if(mw == close){
                    mw.Off = false;
                }
                else
                {
                    mw.Off = true;
                }
                mw.gameObject.SetActive(!mw.Off);
            }
        }

    }

    public void setNewAim(Fly fly)
    {
        if (_aim != null)
        {
            _aim.setAim(fly);
        }
        if (fly != null)
        {
            // Only the radius indicator for the current medium gets the new target.
            // changeToExplore is cleared so that a pending switch back to explore is skipped.
            flyAim = fly;
            if (!Water)
                if (aimRadius != null)
                {
                    aimRadius.setAim(fly.gameObject);
                }
            if (Water)
                if (aimRadiusWater != null)
                {
                    aimRadiusWater.setAim(fly.gameObject);
                }
            changeToExplore = false;
            myState = watchState.hunter;
        }
        else
        {
            if (aimRadius != null)
            {
                aimRadius.setAim(null);
            }
            if (aimRadiusWater != null)
            {
                aimRadiusWater.setAim(null);
            }
            // Explore is entered two seconds later unless setNewAim receives a fly in between and
            // clears this flag.
            changeToExplore = true;
            StartCoroutine(setExploreState());
        }
    }

    private Fly flyAim;
    private bool changeToExplore;

    private IEnumerator checkHunterState()
    {
        yield return new WaitForSeconds(2);
        // Restarts itself before evaluating, so the check keeps repeating every two seconds.
        StartCoroutine(checkHunterState());

        if (flyAim != null)
        {
            // The target counts as lost when it has no detected frog or is inactive. This
            // coroutine only ever sets changeToExplore to true, so explore is reimposed on each
            // poll until setNewAim gets a new fly.
            if (flyAim.FrogDetected == null || !flyAim.gameObject.activeSelf)
            {
                changeToExplore = true;
                
            }
        }
        else
        {
            changeToExplore = true;
        }

        if (changeToExplore)
        {
            myState = watchState.explore;
        }
    }

    private IEnumerator setExploreState()
    {
        yield return new WaitForSeconds(2);
        if (changeToExplore)
        {
            myState = watchState.explore;
        }
    }

    void OnDestroy()
    {
        Events.AddMarkerWay -= AddMarkerWay;
        Events.RemoveMarkerWay -= RemoveMarkerWay;
        Events.ChangeWaterNormal -= NormalWater;
        Events.ChangeWaterUnder -= UnderWater;
        Events.newAim -= setNewAim;
    }
}
