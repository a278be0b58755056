using UnityEngine;

/// <summary>
/// Marker component with no behaviour; LevelObject.saveTransform looks for it to record a BirdLine.
/// </summary>
public class BirdLineScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
