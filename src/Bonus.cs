/*
 * A pickup marker with no radial progress image, no distance check and no progress drawing. Its
 * action turns on the listed objects, and ending it can open a text label window.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bonus : Marker {
	public int bonusId;
	public List<GameObject> toActive;
	public string showlabel;
	
	/// <summary>
	/// The flags must be set before the base call, because Marker.Awake runs this and the base
	/// reads withRadius to decide whether to fetch the radial image.
	/// </summary>
	protected override void StartParametrs ()
	{
		checkDistance = false;
		withRadius = false;
		base.StartParametrs();
	}
	
	protected override void MakeAction ()
	{
		if(!finished){
			base.MakeAction ();
			if(toActive!=null)
				foreach(var item in toActive) item.SetActive(true);
		}
	}
	
	protected override void ShowVizual () {

	}
	public override void End ()
	{
		base.End ();
		// Unless showlabel is empty, the object is lifted 0.1 units before its transform is passed
		// to the label window, with collection id -1.
		if(showlabel!=string.Empty) { 
			var bInfo = new GuiStructures.GuiCollectionLabelInfo();
			transform.position +=Vector3.up*0.1f;
			Events.MakeGuiWindow(transform,bInfo.setCollectionId(-1).setString(showlabel));
		}
	}
}
