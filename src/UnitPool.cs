/*
 * Instantiates a unit prefab, which must carry a Fly component, and appends a random number from 0
 * to 1000 to the instance's name. It then stores that Fly in poolObjects, creating the list if
 * needed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UnitPool : MonoBehaviour {

    public List<Unit> poolObjects;
    public List<Sworm> sworms;
    public List<FlyPlane> flyPlanes;
	// Use this for initialization
	void Start () {
        foreach(Sworm sworm in sworms){
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void makeUnit(GameObject unit){
        GameObject newFly = Instantiate(unit);
        Fly f = newFly.GetComponent<Fly>();
        f.name += "_" + ((int)(UnityEngine.Random.value * 1000)).ToString();
        if(poolObjects == null)
            poolObjects = new List<Unit>();
        poolObjects.Add(f);
    }
}
