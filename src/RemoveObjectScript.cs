using UnityEngine;

public class RemoveObjectScript : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		// Removing the target or a peas object resets its editor count to 0, so the editor will
		// allow placing one again.
		if (other.gameObject.tag == "target") {
			EditorController.targetCount = 0;
		}

		if (other.gameObject.tag == "peas") {
			EditorController.brainCount = 0;
		}

		// Every object entering this trigger is destroyed, whatever its tag.
		Destroy (other.gameObject);
	}

	public void removeObject() {
		
	}
		
}
