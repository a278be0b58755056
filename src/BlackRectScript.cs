using UnityEngine;

/// <summary>
/// Marker component with no behaviour; LevelObject.saveTransform looks for it to tag an object as
/// BlackRect.
/// </summary>
public class BlackRectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
