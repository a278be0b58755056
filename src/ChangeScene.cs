using UnityEngine;

public class ChangeScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Has no body, so calling it does nothing.
	/// </summary>
	public static   void ShiftScene () {
	

	}
}
