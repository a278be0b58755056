using UnityEngine;

/// <summary>
/// Marker component with no behaviour; LevelObject.saveTransform looks for it to record an object
/// as a brain.
/// </summary>
public class BrainScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
