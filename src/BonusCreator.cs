/*
 * Spawns bonus prefabs at random points in a rectangle around this object. Each slot i has its own
 * timer, period bonusTimes[i] and chance bonusProbabilites[i], and names the prefab index
 * bonusesWork[i]. Start checks that the arrays line up, and Update does nothing unless that check
 * passed. The rectangle is drawn in the editor when the object is selected.
 */
using UnityEngine;

public class BonusCreator : MonoBehaviour {
	public GameObject[] bonusPrefabs;
	private int count;
	public int[] bonusesWork;
	public float[] bonusTimes;
	public float[] bonusProbabilites;
	private float[] bonusTimers;
	
	private bool allCorrect;
	
	public float WHalfDistance;
	public float HHalfDistance;
	
	Vector3[] points = new Vector3[4];
	
	void Start ()
	{
		// The three per-slot arrays must be the same length, and there must be at least as many
		// prefabs as slots.
		if(bonusPrefabs.Length >= bonusesWork.Length && bonusesWork.Length == bonusTimes.Length && bonusProbabilites.Length == bonusTimes.Length) {
			allCorrect = true;
		} else {
			Debug.Log("Bonuses "+gameObject.name + " does not work: not correct settings");
			allCorrect = false;
		}
		
		bonusTimers = new float[bonusTimes.Length];
		count = bonusTimes.Length;
	}
	
	void Update ()
	{
		if(allCorrect) {
			for(int i = 0; i < count; i++) {
				bonusTimers[i]+=Time.deltaTime;
				// For example, with a period of 2 and a chance of 0.3, each time the timer passes
				// 2 seconds it restarts at zero, and a spawn happens with 30% odds.
				if(bonusTimers[i]>bonusTimes[i]) {
					bonusTimers[i] = 0f;
					if(Random.value<bonusProbabilites[i]) {
						makeBonus(bonusesWork[i]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The spawned object is named by prefab index and parented under this creator.
	/// </summary>
	void makeBonus(int n) {
		var obj = Instantiate(bonusPrefabs[n]);
		obj.name = "Bonus_"+n;
		obj.transform.parent = transform;
		obj.transform.position = newPosition();
	}
	
	Vector3 newPosition() {
		// Each axis maps Random.value from 0..1 to -half..+half. For example, a half width of 5
		// and a value of 0.8 give 5*0.3*2 = 3 along world X; the height uses world Z.
		float valueW = WHalfDistance*(Random.value - 0.5f)*2f;
		float valueH = HHalfDistance*(Random.value - 0.5f)*2f;
		return transform.position +valueW*new Vector3(1f,0f,0f)+valueH*new Vector3(0f,0f,1f);
	}
	
	/// <summary>
	/// Draws the spawn rectangle as four blue edges, with the last corner joining back to the
	/// first.
	/// </summary>
	void OnDrawGizmosSelected () {
		points[0] = transform.position + WHalfDistance*new Vector3(1f,0f,0f)+HHalfDistance*new Vector3(0f,0f,1f);
		points[1] = transform.position + WHalfDistance*new Vector3(1f,0f,0f)-HHalfDistance*new Vector3(0f,0f,1f);
		points[2] = transform.position - WHalfDistance*new Vector3(1f,0f,0f)-HHalfDistance*new Vector3(0f,0f,1f);
		points[3] = transform.position - WHalfDistance*new Vector3(1f,0f,0f)+HHalfDistance*new Vector3(0f,0f,1f);
		
		Gizmos.color = Color.blue;
		for(int i = 0; i < points.Length; i++) {
			int j = i+1;
			if(j == points.Length) j = 0;
			Gizmos.DrawLine(points[i],points[j]);
		}
	}
	
}
