/*
 * A component with empty Start and Update, adding no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class Target2Script : MonoBehaviour {
    
	void Start () {
		
	}
	
	void Update () {
        
	}
}
