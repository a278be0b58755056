using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour {

	private GameObject ball1;
	// Use this for initialization
	void Start () {
		ball1 = GameObject.Find("Sphere1");

		LeanTween.rotateAround(ball1, Vector3.forward, -90f, 1f);

		// Waits one second, the length of the rotation, before moving; -1 repeats the move without
		// end.
		LeanTween.move(ball1, new Vector3(2f, 0f, 7f), 1f).setDelay(1f).setRepeat(-1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
