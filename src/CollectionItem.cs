using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collectible marker. The sound and visuals play on action, and the reward window opens on End.
/// </summary>
public class CollectionItem : Marker {
	
	public int rewardId;
	public string rewardName;
	public string rewardDescription;
	public int collectionGroup;
	public List<GameObject> _showVisual;
	private AudioSource audioSource;

	/// <summary>
	/// Radius and distance checks are cleared before the base runs, so no radial timer is looked
	/// up.
	/// </summary>
	protected override void StartParametrs ()
	{
		withRadius = false;
		checkDistance = false;
		base.StartParametrs();
	}

	protected override void MakeAction ()
	{
		base.MakeAction ();
		audioSource = gameObject.GetComponent<AudioSource>();
		if(audioSource!=null){
			audioSource.Play();
		}
		if(_showVisual!=null)
		foreach(var item in _showVisual) item.SetActive(true);


	}

	protected override void ShowVizual () {

	}
	public override void End ()
	{
		base.End ();
		Events.MakeGuiWindow(transform,new GuiStructures.GuiCollectionLabelInfo().setCollectionId(rewardId));

	}
}
