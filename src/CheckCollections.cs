using UnityEngine;

/// <summary>
/// Hides the object at start unless Events.isCollection reports Id with argument 0.
/// </summary>
public class CheckCollections : MonoBehaviour {
	public int Id;
	// Use this for initialization
	void Start () {
		if(!Events.isCollection(Id, 0)) gameObject.SetActive(false);
	}
}
