using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour; Start and Update are empty.
/// </summary>
public class Target1Script : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        
	}
}
