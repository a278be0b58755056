using UnityEngine;

/// <summary>
/// Marker component with no behaviour; LevelObject.saveTransform looks for it to record a
/// BirdCircle.
/// </summary>
public class BirdCircleScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
